/*
 * Checks DESEncrypt: strings and a 350-byte file must survive encryption and decryption, and
 * decrypting foreign input must throw an exception whose message starts with a fixed prefix. MD5
 * must give lowercase hex, and GetUniqueID must equal the MD5 of the MAC address joined to a
 * system file's creation time.
 */
using System;
using System.IO;
using System.Linq;
using CommonLIB;
using Xunit;

namespace Tests
{
    public class DESEncryptTests
    {
        [Fact]
        public void EncryptedTextDecryptsBack()
        {
            foreach (string text in new[] { "hello", "加密的中文文本，带标点。" })
            {
                string encrypted = DESEncrypt.EncryptString(text);

                Assert.NotEqual(text, encrypted);
                Assert.Equal(text, DESEncrypt.DecryptString(encrypted));
            }
        }

        [Fact]
        public void DecryptStringOfOtherTextThrows()
        {
            // Assert.Throws matches the exact type, so DecryptString must wrap whatever fails
            // inside a plain Exception.
            Exception ex = Assert.Throws<Exception>(() => DESEncrypt.DecryptString("bm90IGVuY3J5cHRlZA=="));

            Assert.StartsWith("在字符串解密的时候出现错误", ex.Message);
        }

        [Fact]
        public void EncryptedFileDecryptsBack()
        {
            // i * 7 is truncated to a byte, for example i = 40 gives 280, stored as 24; 350 bytes
            // is not a multiple of DES's 8-byte block, so padding is exercised.
            byte[] data = Enumerable.Range(0, 350).Select(i => (byte)(i * 7)).ToArray();
            string source = Path.GetTempFileName(), encrypted = Path.GetTempFileName(), decrypted = Path.GetTempFileName();
            File.WriteAllBytes(source, data);

            DESEncrypt.EncryptFile(source, encrypted);
            DESEncrypt.DecryptFile(encrypted, decrypted);

            // Only the first 350 bytes are compared, since padding can make the encrypted file
            // longer.
            Assert.NotEqual(data, File.ReadAllBytes(encrypted).Take(data.Length).ToArray());
            Assert.Equal(data, File.ReadAllBytes(decrypted));
        }

        [Fact]
        public void DecryptFileOfAPlainFileSaysItDecrypts()
        {
            string source = Path.GetTempFileName();
            File.WriteAllBytes(source, Enumerable.Range(0, 350).Select(i => (byte)i).ToArray());

            Exception ex = Assert.Throws<Exception>(() => DESEncrypt.DecryptFile(source, Path.GetTempFileName()));

            Assert.StartsWith("在文件解密的时候出现错误", ex.Message);
        }

        [Fact]
        public void MD5IsLowerCaseHex()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DESEncrypt.MD5("abc"));
        }

        [Fact]
        public void UniqueIDHashesTheMacAndTheSystemFileDate()
        {
            string mac = "";
            // Takes the first non-loopback interface in ordinal name order and writes its address
            // without colons in upper case; with none, the MAC part is empty.
            string[] interfaces = Directory.Exists("/sys/class/net")
                ? Directory.GetDirectories("/sys/class/net").Select(Path.GetFileName).Where(n => n != "lo").OrderBy(n => n, StringComparer.Ordinal).ToArray()
                : new string[0];
            if (interfaces.Length > 0)
                mac = File.ReadAllText("/sys/class/net/" + interfaces[0] + "/address").Trim().Replace(":", "").ToUpper();
            // The creation time is written down to milliseconds, as in 20240102030405123, and
            // appended directly to the MAC text.
            string date = File.GetCreationTime(Path.Combine(Environment.SystemDirectory, "user32.dll")).ToString("yyyyMMddHHmmssfff");

            Assert.Equal(DESEncrypt.MD5(mac + date), DESEncrypt.GetUniqueID());
        }
    }
}
