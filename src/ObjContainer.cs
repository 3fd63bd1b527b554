/*
 * Reads one container element of the card's XML into fields that the deletion wizard and
 * ObjectView read. The element must have hid and label children and exactly one key pair with
 * keySign 2, or GetSingleElement throws. Certificates come from card.GetCertificate by hid as
 * base64 text and are decoded here.
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using SecureStoreMgr;

namespace SecureStore.Manager
{
    /// <summary>
    /// A container that holds a signature key (keySign 2), with that key's certificate and what the
    /// wizard needs to know of the container's other key pair.
    /// </summary>
    public class ObjContainer
    {
        public uint hid;
        public string label;
        public uint keyPairHid;
        public int keyPairParts;
        public DateTime keyPairCreationTime;
        /// <summary>
        /// qCert stays null and qCertHid 0 when no certificate has keyNumber 2; ObjectView then
        /// shows NoCertificate.
        /// </summary>
        public X509Certificate2 qCert;
        public uint qCertHid;
        public bool otherKeyPresent;
        public X509Certificate2 otherCert;

        public ObjContainer(XmlNode container, card card)
        {
            hid = UInt32.Parse(container["hid"].InnerText);
            label = container["label"].InnerText;
            XmlNode keyPair = GetSingleElement(container, "keyPair[metaKeyPair/keySign = 2]");
            keyPairHid = UInt32.Parse(keyPair["hid"].InnerText);
            keyPairParts = Int32.Parse(keyPair.Attributes["part"].Value);
            // creationTime is hexadecimal file-time ticks of 100 ns in UTC, turned into local
            // time; "64" parses as 100 ticks, 10 microseconds after the file-time epoch.
            keyPairCreationTime = DateTime.FromFileTimeUtc(Int64.Parse(keyPair.SelectSingleNode("metaKeyPair/creationTime").InnerText, NumberStyles.HexNumber)).ToLocalTime();
            XmlNode cert = container.SelectSingleNode("myCertificate[metaCertificate/keyNumber = 2]");
            if (cert != null)
            {
                qCertHid = UInt32.Parse(cert["hid"].InnerText);
                qCert = new X509Certificate2(Convert.FromBase64String(card.GetCertificate(qCertHid)));
            }
            // In XPath, != against a node-set matches a key pair with any keySign other than 2,
            // and one with no keySign does not match; the first match is taken.
            XmlNode otherKey = container.SelectSingleNode("keyPair[metaKeyPair/keySign != 2]");
            otherKeyPresent = (otherKey != null);
            if (otherKeyPresent)
            {
                // The other certificate is the one whose keyNumber equals that key's keySign, e.g.
                // keySign 1 selects keyNumber = 1; otherCert stays null when none does.
                XmlNode other = container.SelectSingleNode("myCertificate[metaCertificate/keyNumber = " + otherKey.SelectSingleNode("metaKeyPair/keySign").InnerText + "]");
                if (other != null)
                    otherCert = new X509Certificate2(Convert.FromBase64String(card.GetCertificate(UInt32.Parse(other["hid"].InnerText))));
            }
        }

        /// <summary>
        /// The one node that the path selects; none or several throw.
        /// </summary>
        public static XmlNode GetSingleElement(XmlNode node, string xpath)
        {
            XmlNodeList nodes = node.SelectNodes(xpath);
            if (nodes.Count != 1)
                throw new XmlException(String.Format("{0} elements match {1}, one expected.", nodes.Count, xpath));
            return nodes[0];
        }
    }
}
