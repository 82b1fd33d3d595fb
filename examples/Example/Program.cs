/*
 * Takes a text and an XML file path from the command line, then prints the text's MD5, its
 * encrypted form and that form decrypted. It writes the three values as children of a Text root
 * into the file, reopens the file with XmlFiles and prints the Encrypted node found by XPath.
 */
using System;
using System.Xml;
using AutoUpdate;
using CommonLIB;

namespace Example
{
    /// <summary>
    /// 示例：Example.exe 文本 文件.xml
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Exactly two arguments are required; any other count prints the usage line and exits
            // with code 1.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("用法: Example.exe <文本> <文件.xml>");
                return 1;
            }
            string text = args[0];
            string md5 = DESEncrypt.MD5(text);
            string encrypted = DESEncrypt.EncryptString(text);
            string decrypted = DESEncrypt.DecryptString(encrypted);
            Console.WriteLine("MD5:  " + md5);
            Console.WriteLine("加密: " + encrypted);
            Console.WriteLine("解密: " + decrypted);

            XmlDocument doc = new XmlDocument();
            XmlNode root = XMLProcess.CreateDeclareAndRoot(doc, "Text");
            XMLProcess.AddNode(root, "MD5", md5);
            XMLProcess.AddNode(root, "Encrypted", encrypted);
            XMLProcess.AddNode(root, "Decrypted", decrypted);
            doc.Save(args[1]);

            XmlFiles xml = new XmlFiles(args[1]);
            Console.WriteLine("读回: " + xml.GetNodeValue("/Text/Encrypted"));
            return 0;
        }
    }
}
