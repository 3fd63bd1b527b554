/*
 * Pairs an XML node from the card metadata with its tree node and the values parsed from that XML
 * node. Set reads the node's id attribute and then switches on the element name. Section nodes get
 * a type and a localized label. Object nodes get a type plus a hid and a label parsed from their
 * child elements. Certificates also carry a key number, and key pairs carry a part number.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace SecureStore.Manager
{

    public class MyNodeData
    {
        /// <summary>
        /// Source element in the metadata; the parsed properties below are read from it once, in
        /// Set.
        /// </summary>
        public XmlNode XmlNode { get; set; }
        public TreeNode TreeNode { get; set; }
        public MyNodeType Type { get; set; }
        public String Id { get; set; }
        /// <summary>
        /// Stays 0 for section nodes, which have no hid child.
        /// </summary>
        public UInt32 Hid { get; set; }
        public String Label { get; set; }
        /// <summary>
        /// Set only for key pairs, from their part attribute.
        /// </summary>
        public Int32 Part { get; set; }
        /// <summary>
        /// Set only for certificates of type myCertificate.
        /// </summary>
        public Int32 KeyNumber { get; set; }

        public static MyNodeData Set(XmlNode xmlNode, TreeNode treeNode)
        {
            MyNodeData mnd = new MyNodeData();
            mnd.XmlNode = xmlNode;
            mnd.TreeNode = treeNode;
            // Every node needs an id attribute; if it is absent, the indexer returns null and
            // reading Value throws NullReferenceException.
            mnd.Id = xmlNode.Attributes["id"].Value;
            switch (xmlNode.Name)
            {
                // Special nodes
                case "info":
                    // Section nodes leave Hid, Part and KeyNumber at zero.
                    mnd.Type = MyNodeType.Info;
                    mnd.Label = Texts.CardInfo;
                    break;
                case "containers":
                    mnd.Type = MyNodeType.Containers;
                    mnd.Label = Texts.Containers;
                    break;
                case "myCertificates":
                    mnd.Type = MyNodeType.MyCertificates;
                    mnd.Label = Texts.MyCertificates;
                    break;
                case "otherCertificates":
                    mnd.Type = MyNodeType.OtherCertificates;
                    mnd.Label = Texts.OtherCertificates;
                    break;
                case "caCertificates":
                    mnd.Type = MyNodeType.CaCertificates;
                    mnd.Label = Texts.CaCertificates;
                    break;
                case "publicFiles":
                    mnd.Type = MyNodeType.PublicFiles;
                    mnd.Label = Texts.PublicFiles;
                    break;
                case "protectedFiles":
                    mnd.Type = MyNodeType.ProtectedFiles;
                    mnd.Label = Texts.ProtectedFiles;
                    break;

                // Objects
                case "container":
                    mnd.Type = MyNodeType.Container;
                    // hid must be decimal text that fits in UInt32, or UInt32.Parse throws
                    // FormatException or OverflowException; a missing hid or label child makes the
                    // indexer return null.
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    break;
                case "myCertificate":
                    mnd.Type = MyNodeType.MyCertificate;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
					// The key number sits under metaCertificate rather than directly below the
					// node, and is parsed as a signed Int32.
					mnd.KeyNumber = Int32.Parse(xmlNode.SelectSingleNode("metaCertificate/keyNumber").InnerText);
                    break;
                case "keyPair":
                    mnd.Type = MyNodeType.KeyPair;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    // Unlike hid and label, the part number comes from an attribute rather than a
                    // child element.
                    mnd.Part = Int32.Parse(xmlNode.Attributes["part"].Value);
                    break;
                case "request":
                    mnd.Type = MyNodeType.Request;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    break;
                case "otherCertificate":
                    mnd.Type = MyNodeType.OtherCertificate;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    break;
                case "caCertificate":
                    mnd.Type = MyNodeType.CaCertificate;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    break;
                case "publicFile":
                    mnd.Type = MyNodeType.PublicFile;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    break;
                case "protectedFile":
                    mnd.Type = MyNodeType.ProtectedFile;
                    mnd.Hid = UInt32.Parse(xmlNode["hid"].InnerText);
                    mnd.Label = xmlNode["label"].InnerText;
                    break;
            }
            // Element names not listed above fall through with only XmlNode, TreeNode and Id set,
            // Type at its default value and Label null.
            return mnd;
        }
    }

}
