/*
 * Asks the user to confirm deleting one key container chosen in the selection dialog, then deletes
 * it on the card and reports the result back to that dialog. The load handler builds the
 * confirmation text from the container's state. The confirm handler either deletes the certificate
 * and the key pair as separate steps, or deletes the whole container in one call. Results are
 * written into the parent's keyDeleted and certDeleted flags, which the parent reads when it
 * closes, and the resize handler keeps the form tall enough for the wrapped text.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SecureStoreMgr;

namespace SecureStore.Manager
{
    public partial class CertDelWizardConfirm : Form
    {
        /// <summary>
        /// Win32 SendMessage import, used in the load handler on the confirm button's native
        /// handle.
        /// </summary>
        [DllImport("user32")]
        public static extern UInt32 SendMessage(IntPtr hWnd, UInt32 msg, UInt32 wParam, UInt32 lParam);

        private ObjContainer container;
        private card card;
        private CertDelWizardSelect parent;
        /// <summary>
        /// Last known label height, so the resize handler can grow the form by the difference; it
        /// is seeded in the constructor after InitializeComponent has applied the designer height.
        /// </summary>
        private int labelHeight;

        public CertDelWizardConfirm(ObjContainer container, card card, CertDelWizardSelect parent)
        {
            InitializeComponent();
            this.container = container;
            this.card = card;
            this.parent = parent;
            this.labelHeight = labelConfirm.Height;
        }

        private void CertDelWizardConfirm_Load(object sender, EventArgs e)
        {
            CenterToParent();
            this.Text = Texts.CertDelWizardTitle;
            objectView1.FillContainerView(container);
            // Capping the width at the object view's width makes the auto-sized label wrap long
            // text and grow taller instead of wider, which raises labelConfirm_Resize.
            labelConfirm.MaximumSize = new System.Drawing.Size(objectView1.Width, labelConfirm.MaximumSize.Height);
            string deleteKeyOrCert = container.qCert != null ? Texts.CertDelConfirmation : Texts.KeyDelConfirmation;
            // When another key shares the container, a second line says what will be kept: the
            // other certificate, identified by its serial number, or otherwise the other key.
            if (container.otherKeyPresent)
            {
                deleteKeyOrCert += "\n";
                if (container.otherCert != null)
                {
                    deleteKeyOrCert += String.Format(Texts.PreserveOtherCert, container.otherCert.GetSerialNumberString());
                }
                else
                {
                    deleteKeyOrCert += Texts.PreserveOtherKey;
                }
            }
            labelConfirm.Text = deleteKeyOrCert;
            buttonCancel.Text = Texts.Cancel;
            buttonConfirm.Text = Texts.Ok;
            // The button is switched to system drawing before the message is sent to its native
            // handle.
            buttonConfirm.FlatStyle = System.Windows.Forms.FlatStyle.System;
            SendMessage(buttonConfirm.Handle, 0x160C, 0, 0xFFFFFFFF);
        }


        private void buttonConfirm_Click(object sender, EventArgs e)
        {
            bool success = false;
            try
            {
                if (container.otherKeyPresent)
                {
                    // A certificate deletion already recorded on the parent is skipped, so a retry
                    // after a failed key pair deletion goes straight to the key pair; a zero hid
                    // means there is no certificate to delete.
                    if ((container.qCertHid != 0) && (!parent.certDeleted))
                        parent.certDeleted = success = card.DeleteCertificate(container.qCertHid,
                                                                              this.Handle.ToInt64(), 
                                                                              Texts.ReasonDeleteCertificate);
                    else
                        success = true;
                    // The key pair is deleted only if the certificate step succeeded or was
                    // skipped; otherwise keyDeleted and success are both set to false.
                    parent.keyDeleted = success = success ? card.DeleteKeyPair(container.keyPairHid,
                                                                               container.keyPairParts,
                                                                               this.Handle.ToInt64(), 
                                                                               Texts.ReasonDeleteKeyPair) 
                                                         : false;
                }
                else
                {
                    // Without another key in the container, the whole container is removed in one
                    // call.
                    parent.keyDeleted = success = card.DeleteContainer(container.hid,
                                                                       this.Handle.ToInt64(), 
                                                                       Texts.ReasonDeleteContainer);
                }
            }
            catch (COMException ex)
            {
                // A COM failure leaves success false, so only this dialog closes and the selection
                // dialog stays open for another try.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Wizard error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Close();
            // Closing the parent on success raises its FormClosing handler, which refreshes the
            // main window's card view.
            if (success)
                parent.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void labelConfirm_Resize(object sender, EventArgs e)
        {
            // Example: wrapping grows the label from 13 to 39 pixels, so the form grows by 26 and
            // labelHeight becomes 39.
            this.Height += labelConfirm.Height - this.labelHeight;
            labelHeight = labelConfirm.Height;
        }
    }
}
