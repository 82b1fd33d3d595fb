/*
 * Wraps an XmlDocument that loads itself from a file path when constructed and adds XPath lookups
 * that return null instead of failing when nothing matches. All three lookups go through
 * SelectSingleNode, so only the first matching node is ever used.
 */
using System.Xml;

namespace AutoUpdate
{
    public class XmlFiles : XmlDocument
    {
        private string _xmlFileName;

        public string XmlFileName
        {
            get { return _xmlFileName; }
            set { _xmlFileName = value; }
        }

        /// <summary>
        /// Loading happens inside the constructor, so a missing file or invalid XML throws from new
        /// rather than from a later call.
        /// </summary>
        public XmlFiles(string xmlFile)
        {
            this.XmlFileName = xmlFile;
            this.Load(xmlFile);
        }

        /// <summary>
        /// 寻找节点，如果存在返回对象，反之为null
        /// </summary>
        /// <param name="xPath"></param>
        /// <returns></returns>
        public XmlNode FindNode(string xPath)
        {
            return this.SelectSingleNode(xPath);
        }
        /// <summary>
        /// 根据XPath返回字符串，节点不存在时返回null
        /// </summary>
        /// <param name="xPath"></param>
        /// <returns></returns>
        public string GetNodeValue(string xPath)
        {
            XmlNode xn = this.SelectSingleNode(xPath);
            return xn == null ? null : xn.InnerText;
        }

        /// <summary>
        /// 根据xpath返回子节点列表，节点不存在时返回null
        /// </summary>
        /// <param name="xPath"></param>
        /// <returns></returns>
        public XmlNodeList GetNodeList(string xPath)
        {
            // Returns the children of the first match, not a list of every match; for an element,
            // text and comment children are included too.
            XmlNode xn = this.SelectSingleNode(xPath);
            return xn == null ? null : xn.ChildNodes;
        }
    }
}
