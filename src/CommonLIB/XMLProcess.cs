/*
 * Reads and writes values in a System.Xml DOM tree. The typed readers for element text and for
 * attributes each delegate to their string reader. That reader returns the caller's default when
 * the node is null or the XPath or attribute finds nothing, so a missing value and an empty value
 * both fall back to the default. Writers either update the first matching child element or create
 * it. CreateDeclareAndRoot should run once on an empty XmlDocument before AddNode and AddAttribute
 * build under the returned root. Those builders take the document from OwnerDocument, so they need
 * a node that belongs to a document.
 */
using System;

namespace CommonLIB
{
    /// <summary>
    /// XMLProcess module
    /// </summary>
    public class XMLProcess
    {
        #region ReadXmlNodeValue
        #region string
        /// <summary>
        /// GetXmlNodeValue
        /// </summary>
        public static string GetXmlNodeValue(System.Xml.XmlNode parentNode, string xpath, string defaultValue)
        {
            System.Xml.XmlNode tempNode;
            // A null parent gives the default instead of throwing, so callers can chain lookups on
            // nodes that may be absent.
            if (parentNode == null)
                return defaultValue;

            // Only the first match counts; InnerText joins the text of all descendants, not just
            // direct text.
            tempNode = parentNode.SelectSingleNode(xpath);
            if (tempNode == null)
                return defaultValue;
            else
                return tempNode.InnerText;

        }
        #endregion

        #region int
        /// <summary>
        /// GetXmlNodeValue
        /// </summary>
        public static int GetXmlNodeValue(System.Xml.XmlNode parentNode, string xpath, int defaultValue)
        {
            // The empty string marks "absent", so an element that exists but has no text also
            // yields defaultValue.
            string s = GetXmlNodeValue(parentNode, xpath, "");

            if (s == "")
                return defaultValue;
            else
                return Convert.ToInt32(s);

        }
        #endregion

        #region decimal
        /// <summary>
        /// GetXmlNodeValue
        /// </summary>
        public static decimal GetXmlNodeValue(System.Xml.XmlNode parentNode, string xpath, decimal defaultValue)
        {
            string s = GetXmlNodeValue(parentNode, xpath, "");

            if (s == "")
                return defaultValue;
            else
                return Convert.ToDecimal(s);

        }
        #endregion

        #region bool
        /// <summary>
        /// GetXmlNodeValue
        /// </summary>
        public static bool GetXmlNodeValue(System.Xml.XmlNode parentNode, string xpath, bool defaultValue)
        {
            string s = GetXmlNodeValue(parentNode, xpath, "");
            // Matching order: "true"/"false"/"t"/"f" ignore case, "1"/"0" must match exactly.
            // Nothing is trimmed, so " true" or "yes" falls through to defaultValue rather than
            // throwing.
            if (s == "")
                return defaultValue;
            else if (s.ToLower() == "true")
                return true;
            else if (s.ToLower() == "false")
                return false;
            else if (s == "1")
                return true;
            else if (s == "0")
                return false;
            else if (s.ToLower() == "t")
                return true;
            else if (s.ToLower() == "f")
                return false;
            else
                return defaultValue;

        }
        #endregion

        #region Enum
        /// <summary>
        /// GetXmlNodeValue，enumType需要类型（使用typeof）
        /// </summary>
        public static object GetXmlNodeValue(System.Xml.XmlNode parentNode, string xpath, Type enumType, object defaultValue)
        {
            string s = GetXmlNodeValue(parentNode, xpath, "");
            // Only empty text uses defaultValue; the caller casts the returned object to the enum
            // type.
            if (s == "")
                return defaultValue;
            else
            {
                // ignoreCase true lets "red" match Red, and numeric text is accepted too. An
                // unknown name throws ArgumentException.
                return Enum.Parse(enumType, s, true);
            }
        }
        #endregion

        #region string
        /// <summary>
        /// GetXmlAttributeValue
        /// </summary>
        public static string GetXmlAttributeValue(System.Xml.XmlNode node, string attributeName, string defaultValue)
        {
            System.Xml.XmlAttribute attribute;
            if (node == null)
                return defaultValue;

            // The indexer returns null when no attribute has that name, which the next check turns
            // into the default.
            attribute = node.Attributes[attributeName];
            if (attribute == null)
                return defaultValue;
            else
                return attribute.Value;

        }
        #endregion

        #region decimal
        /// <summary>
        /// GetXmlAttributeValue
        /// </summary>
        public static decimal GetXmlAttributeValue(System.Xml.XmlNode node, string attributeName, decimal defaultValue)
        {
            // As with the node readers, an attribute present with value "" is treated as missing.
            string s = GetXmlAttributeValue(node, attributeName, "");

            if (s == "")
                return defaultValue;
            else
                return Convert.ToDecimal(s);
        }
        #endregion

        #region int
        /// <summary>
        /// GetXmlAttributeValue
        /// </summary>
        public static int GetXmlAttributeValue(System.Xml.XmlNode node, string attributeName,int defaultValue)
        {
            string s=GetXmlAttributeValue(node, attributeName,"");
            if(s=="")
                return defaultValue;
            else
                return Convert.ToInt32(s);

        }
        #endregion

        #region bool
        /// <summary>
        /// GetXmlAttributeValue
        /// </summary>
        public static bool GetXmlAttributeValue(System.Xml.XmlNode node, string attributeName,bool defaultValue)
        {
            string s=GetXmlAttributeValue(node, attributeName,"");
            // Same rules as the node bool reader: e.g. "T" gives true, "0" gives false, "2" gives
            // defaultValue.
            if(s=="")
                return defaultValue;
            else if(s.ToLower()=="true" )
                return true;
            else if(s.ToLower()=="false")
                return false;
            else if(s=="1")
                return true;
            else if(s=="0")
                return false;
            else if(s.ToLower()=="t")
                return true;
            else if(s.ToLower()=="f")
                return false;
            else
                return defaultValue;
        }
        #endregion

        #endregion

        #region SetXmlNodeValue
        /// <summary>
        /// SetXmlNodeValue
        /// </summary>
        public static void SetXmlNodeValue(System.Xml.XmlNode node, string nodeName, string nodeValue)
        {
            // nodeName serves both as the XPath query and, when nothing matches, as the new
            // element's name. It must therefore be a plain child name; when several children
            // match, only the first is updated.
            System.Xml.XmlNode selectedNode = node.SelectSingleNode(nodeName);
            if (selectedNode == null)
            {
                // The element is created through OwnerDocument because a node can only hold
                // children from its own document.
                System.Xml.XmlNode newNode = node.OwnerDocument.CreateElement(nodeName);
                newNode.InnerText = nodeValue;
                node.AppendChild(newNode);
            }
            else
                selectedNode.InnerText = nodeValue.ToString();
        }
        /// <summary>
        /// SetXmlNodeValue
        /// </summary>
        public static void SetXmlNodeValue(System.Xml.XmlNode node, string nodeName, int nodeValue)
        {
            System.Xml.XmlNode selectedNode = node.SelectSingleNode(nodeName);
            if (selectedNode == null)
            {
                // Same find-or-create flow as the string overload, with the int written as its
                // ToString text.
                System.Xml.XmlNode newNode = node.OwnerDocument.CreateElement(nodeName);
                newNode.InnerText = nodeValue.ToString();
                node.AppendChild(newNode);
            }
            else
                selectedNode.InnerText = nodeValue.ToString();
        }
        #endregion

        #region CreateDeclareAndRoot
        /// <summary>
        /// 创建声明(xml版本 编码)和根节点
        /// </summary>
        /// <example>
        /// <code>
        /// <?xml version="1.0" encoding="utf-8"?>
        /// <RunAccount>账户信息保留</RunAccount>
        /// </code>
        /// </example>
        /// <returns>根节点</returns>
        public static System.Xml.XmlNode CreateDeclareAndRoot(System.Xml.XmlDocument xml, string rootName)
        {
            // The declaration is appended before the root so it is written first. XmlDocument
            // allows only one document element, so a second call on the same document throws.
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));
            System.Xml.XmlNode xmlRoot = xml.CreateElement(rootName);
            xml.AppendChild(xmlRoot);
            return xmlRoot;
        }

        #endregion

        #region AddNode
        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="nodeValue">节点值,如果为""则不赋值</param>
        /// <returns>
        /// <example>
        /// <code>
        /// <CurrentBalance>1000</CurrentBalance>
        /// </code>
        /// </example>
        /// </returns>
        public static System.Xml.XmlNode AddNode(System.Xml.XmlNode parentNode, string nodeName, string nodeValue)
        {
            // Always appends, never looks for an existing child, so repeated calls give sibling
            // elements with the same name.
            System.Xml.XmlNode newNode = parentNode.OwnerDocument.CreateElement(nodeName);
            // With "" no text is set, so the element is written empty, e.g. <CurrentBalance />.
            if (nodeValue != "")
                newNode.InnerText = nodeValue;
            parentNode.AppendChild(newNode);
            return newNode;
        }

        #endregion

        #region AddAttribute
        /// <summary>
        /// 为节点添加属性
        /// </summary>
        /// <param name="node">要添加属性的节点</param>
        /// <param name="attrName">属性名</param>
        /// <param name="attrValue">属性值</param>
        /// <returns>返回该属性</returns>
        public static System.Xml.XmlAttribute AddAttribute(System.Xml.XmlNode node, string attrName, string attrValue)
        {
            // The attribute has to be created by the owning document before it can be attached.
            System.Xml.XmlAttribute attr = node.OwnerDocument.CreateAttribute(attrName);
            attr.InnerText = attrValue;
            // Appending an attribute whose name is already present replaces the old one instead of
            // adding a duplicate.
            node.Attributes.Append(attr);
            return attr;
        }
        #endregion
    }
}
