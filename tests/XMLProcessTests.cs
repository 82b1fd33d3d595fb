/*
 * Checks XMLProcess reading typed values from child nodes and attributes, bool spellings and enum
 * names, and building a document that saves and loads again. Readers return the given default for
 * a missing name, a null parent or empty text, but text of the wrong kind throws instead.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using CommonLIB;
using Xunit;

namespace Tests
{
    public class XMLProcessTests
    {
        private static XmlNode Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void ReadsTypedNodeValuesOrTheirDefaults()
        {
            // Invariant culture makes "2.5" and "0.75" parse with a dot as the decimal separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            XmlNode root = Load("<cfg><s>文本</s><i>42</i><d>2.5</d><e>friday</e><empty/></cfg>");

            Assert.Equal("文本", XMLProcess.GetXmlNodeValue(root, "s", "默认"));
            Assert.Equal("默认", XMLProcess.GetXmlNodeValue(root, "missing", "默认"));
            Assert.Equal("默认", XMLProcess.GetXmlNodeValue(null, "s", "默认"));
            Assert.Equal(42, XMLProcess.GetXmlNodeValue(root, "i", 7));
            Assert.Equal(7, XMLProcess.GetXmlNodeValue(root, "empty", 7));
            Assert.Equal(2.5m, XMLProcess.GetXmlNodeValue(root, "d", 1m));
            Assert.Equal(1m, XMLProcess.GetXmlNodeValue(root, "missing", 1m));
            Assert.Equal(DayOfWeek.Friday, XMLProcess.GetXmlNodeValue(root, "e", typeof(DayOfWeek), DayOfWeek.Monday));
            Assert.Equal(DayOfWeek.Monday, XMLProcess.GetXmlNodeValue(root, "empty", typeof(DayOfWeek), DayOfWeek.Monday));
            // Non-numeric text under an int default throws FormatException rather than returning
            // 7.
            Assert.Throws<FormatException>(() => XMLProcess.GetXmlNodeValue(root, "s", 7));
        }

        [Fact]
        public void UnknownEnumNameThrows()
        {
            XmlNode root = Load("<cfg><e>someday</e></cfg>");

            // An enum name that is not defined throws ArgumentException rather than falling back
            // to Monday.
            Assert.Throws<ArgumentException>(() => XMLProcess.GetXmlNodeValue(root, "e", typeof(DayOfWeek), DayOfWeek.Monday));
        }

        [Fact]
        public void BoolSpellingsOfNodesAndAttributes()
        {
            string[] spellings = { "TRUE", "false", "1", "0", "t", "F", "yes", "" };
            // Null marks a spelling that is not recognised, so the default is expected: "yes" with
            // default false gives false.
            bool?[] expected = { true, false, true, false, true, false, null, null };
            for (int i = 0; i < spellings.Length; i++)
            {
                // The same spelling goes into an attribute and a child of the same name, so both
                // readers are held to one table; "" gives an empty attribute and an empty element.
                XmlNode root = Load(string.Format("<cfg b=\"{0}\"><b>{0}</b></cfg>", spellings[i]));
                foreach (bool defaultValue in new[] { true, false })
                {
                    bool want = expected[i] ?? defaultValue;
                    Assert.Equal(want, XMLProcess.GetXmlNodeValue(root, "b", defaultValue));
                    Assert.Equal(want, XMLProcess.GetXmlAttributeValue(root, "b", defaultValue));
                }
            }
        }

        [Fact]
        public void ReadsAttributesOrTheirDefaults()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            XmlNode root = Load("<cfg s=\"值\" i=\"12\" d=\"0.75\" empty=\"\"/>");

            Assert.Equal("值", XMLProcess.GetXmlAttributeValue(root, "s", "默认"));
            Assert.Equal("默认", XMLProcess.GetXmlAttributeValue(root, "missing", "默认"));
            Assert.Equal("默认", XMLProcess.GetXmlAttributeValue(null, "s", "默认"));
            Assert.Equal(12, XMLProcess.GetXmlAttributeValue(root, "i", 3));
            Assert.Equal(3, XMLProcess.GetXmlAttributeValue(root, "empty", 3));
            Assert.Equal(0.75m, XMLProcess.GetXmlAttributeValue(root, "d", 1m));
            Assert.Equal(1m, XMLProcess.GetXmlAttributeValue(root, "missing", 1m));
        }

        [Fact]
        public void WritesAFileThatLoadsAgain()
        {
            XmlDocument doc = new XmlDocument();
            // Adds the XML declaration ahead of the root, which the reload expects to name utf-8.
            XmlNode root = XMLProcess.CreateDeclareAndRoot(doc, "RunAccount");
            XmlNode balance = XMLProcess.AddNode(root, "CurrentBalance", "1000");
            XMLProcess.AddNode(root, "Memo", "");
            XMLProcess.AddAttribute(balance, "currency", "USD");
            // Adding the same attribute again leaves a single currency attribute holding the last
            // value, CNY.
            XMLProcess.AddAttribute(balance, "currency", "CNY");
            // SetXmlNodeValue appends a missing child at the end and replaces an existing one's
            // text in place. The saved order is therefore CurrentBalance (keeping its attribute,
            // text 2000), Memo, Owner (text 李四), Count.
            XMLProcess.SetXmlNodeValue(root, "Owner", "张三");
            XMLProcess.SetXmlNodeValue(root, "CurrentBalance", 2000);
            XMLProcess.SetXmlNodeValue(root, "Count", 3);
            XMLProcess.SetXmlNodeValue(root, "Owner", "李四");
            string file = Path.GetTempFileName();
            doc.Save(file);

            XmlDocument loaded = new XmlDocument();
            loaded.Load(file);

            Assert.Equal("utf-8", ((XmlDeclaration)loaded.FirstChild).Encoding);
            Assert.Equal("<RunAccount><CurrentBalance currency=\"CNY\">2000</CurrentBalance><Memo /><Owner>李四</Owner><Count>3</Count></RunAccount>",
                loaded.DocumentElement.OuterXml);
        }
    }
}
