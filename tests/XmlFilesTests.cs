/*
 * Writes a small update list to a temp file and checks that XmlFiles keeps the file name and finds
 * nodes by XPath: null for a missing one, a node's text, and a child list in document order.
 */
using System.IO;
using AutoUpdate;
using Xunit;

namespace Tests
{
    public class XmlFilesTests
    {
        [Fact]
        public void ReadsAFileByXPath()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<update><version>1.2</version><files><file>a.dll</file><file>b.dll</file></files></update>");

            XmlFiles xml = new XmlFiles(file);

            Assert.Equal(file, xml.XmlFileName);
            Assert.NotNull(xml.FindNode("/update/files"));
            Assert.Null(xml.FindNode("/update/missing"));
            Assert.Equal("1.2", xml.GetNodeValue("/update/version"));
            Assert.Equal(new[] { "a.dll", "b.dll" }, new[] { xml.GetNodeList("/update/files")[0].InnerText, xml.GetNodeList("/update/files")[1].InnerText });
        }
    }
}
