/*
 * Lets the user pick which of two signing key containers on a smart card to delete. On load it
 * gets the card for the named reader, parses the card's metadata XML and shows the reader name and
 * card number. It then requires exactly two containers whose key pair has keySign 2, and otherwise
 * reports an error and closes. Each container is shown in its own view with a delete button that
 * opens a confirmation dialog, and one container may be marked as recommended. The confirmation
 * dialog writes keyDeleted and certDeleted back here, and on closing the parent window is
 * refreshed if either is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using SecureStoreMgr;

namespace SecureStore.Manager
{
    public partial class CertDelWizardSelect : Form
    {
        private string _readerName;
        /// <summary>
        /// Null until load finds exactly two matching containers; index 0 feeds the first group box
        /// and button, index 1 the second.
        /// </summary>
        private List<ObjContainer> containers;
        private card card;
        /// <summary>
        /// Set by CertDelWizardConfirm after each deletion attempt, and read when this form closes.
        /// </summary>
        public bool keyDeleted;
        public bool certDeleted;
        ApplicationForm _parent;

        public CertDelWizardSelect(string readerName, ApplicationForm parent=null)
        {
            InitializeComponent();
            _readerName = readerName;
            containers = null;
            card = null;
            _parent = parent;
        }

        private void CertDelWizardSelect_Load(object sender, EventArgs e)
        {
            // With no parent window the wizard runs on its own: it centers on the screen and
            // GetCard creates its own card manager.
            if (_parent == null)
                CenterToScreen();
            else
                CenterToParent();
            Text = Texts.CertDelWizardTitle;
            cardIdDisplay.ClearSelection();
            labelFoundCerts.Text = Texts.FoundKeysAndCerts;
            buttonDel1.Text = buttonDel2.Text = Texts.DeleteContainer;
            labelContainer1.Text = labelContainer2.Text = Texts.Container;
            labelRec1.Text = labelRec2.Text = Texts.RecommendedForDel;
            try
            {
                // A COM failure while getting the card ends the wizard before any metadata is
                // read.
                card = GetCard();
            }
            catch (COMException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Wizard error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }
            XmlDocument cardMetaData = new XmlDocument();
            cardMetaData.LoadXml(card.GetMetaData(false));
            cardIdDisplay.Rows.Add(Texts.ReaderName, _readerName);
            cardIdDisplay.Rows.Add(Texts.CardNumber, GetCardNumber(cardMetaData));
            // Splits the grid height across the two rows; with the designer height of 53 this
            // gives (53 - 2) / 2 = 25 pixels per row.
            int height = (cardIdDisplay.Height - 2)/2;
            foreach (DataGridViewRow r in cardIdDisplay.Rows)
                r.Height = height;
            containers = GetContainers(cardMetaData, card);
            if (containers.Count != 2)
            {
                containers = null;
                System.Windows.Forms.MessageBox.Show(Texts.No2eSignKeys, "Wizard error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }
            objectView1.FillContainerView(containers[0]);
            objectView2.FillContainerView(containers[1]);
            // A result of 0 leaves both recommendation labels hidden.
            switch (RecommendContainerForDeletion(containers[0], containers[1]))
            {
                case 1: labelRec1.Visible = true; break;
                case 2: labelRec2.Visible = true; break;
                default: break;
            }
        }

        private card GetCard()
        {
            SecureStoreMgr.CardManager cardManager = null;
            if (_parent == null)
            {
                // A new manager enumerates readers before a card is looked up by reader name.
                cardManager = new SecureStoreMgr.CardManager();
                cardManager.GetListReaders();
            }
            else
            {
                cardManager = _parent.CardManager;
            }
            return cardManager.GetCard(_readerName);
        }

        /// <summary>
        /// Returns 1 or 2 for the container to recommend, or 0 on a tie. When both containers have
        /// a certificate, the one that expires first wins; for example, expiry dates one and two
        /// years away return 1. If either certificate is missing or the dates match, the older key
        /// pair creation time decides, and equal times give 0.
        /// </summary>
        private uint RecommendContainerForDeletion(ObjContainer cont1, ObjContainer cont2)
        {
            if ((cont1.qCert != null) && (cont2.qCert != null))
            {
                if (cont1.qCert.NotAfter < cont2.qCert.NotAfter)
                    return 1;
                else if (cont1.qCert.NotAfter > cont2.qCert.NotAfter)
                    return 2;
            }
            if (cont1.keyPairCreationTime < cont2.keyPairCreationTime)
                return 1;
            else if (cont1.keyPairCreationTime > cont2.keyPairCreationTime)
                return 2;
            return 0;
        }

        private static List<ObjContainer> GetContainers(XmlDocument cardMetaData, card card)
        {
            // Formatting 2u into {0} yields the literal 2, so only containers whose key pair
            // keySign text equals 2 are selected, in document order.
            string xpath = string.Format("/card/myCertificates/containers/container[./keyPair/metaKeyPair/keySign/text()={0}]", 2u);
            XmlNodeList containers = cardMetaData.SelectNodes(xpath);
            List<ObjContainer> result = new List<ObjContainer>();
            foreach (XmlNode c in containers)
                result.Add(new ObjContainer(c, card));
            return result;
        }

        private static string GetCardNumber(XmlDocument cardMetaData)
        {
            return ObjContainer.GetSingleElement(cardMetaData, "/card/info/number").InnerText;
        }

        /// <summary>
        /// Shown non-modally; passing this lets the confirm dialog set the deletion flags and close
        /// this form.
        /// </summary>
        private void buttonDel1_Click(object sender, EventArgs e)
        {
            new CertDelWizardConfirm(containers[0], card, this).Show();
        }

        private void buttonDel2_Click(object sender, EventArgs e)
        {
            new CertDelWizardConfirm(containers[1], card, this).Show();
        }

        private void CertDelWizardSelect_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Refreshes only when something was deleted and there is a parent window to refresh.
            if ((certDeleted || keyDeleted) && (_parent != null))
                _parent.RefreshCard();
        }
    }
}
