/*
 * Fills two side-by-side labels from an ObjectContainer's fields, captions on the left and values
 * on the right, one line per fact so each caption sits beside its value.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace SecureStore.Manager
{
    /// <summary>
    /// Shows a container of the certificate deletion wizard: its name, its certificate or that it
    /// has none, and when its key was made.
    /// </summary>
    public class ObjectView : UserControl
    {
        public ObjectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces both labels' text on each call, so the control can be refilled; with a
        /// certificate both labels get six lines, without one three.
        /// </summary>
        public void FillContainerView(ObjContainer container)
        {
            labelCaptions.Text = Texts.Container + ":\n";
            labelValues.Text = container.label + "\n";
            if (container.qCert != null)
            {
                labelCaptions.Text += Texts.Subject + "\n" + Texts.Issuer + "\n" + Texts.ValidTo + "\n" + Texts.SerialNumber + "\n";
                // SimpleName with false gives the subject's name, with true the issuer's.
                labelValues.Text += container.qCert.GetNameInfo(X509NameType.SimpleName, false) + "\n"
                    + container.qCert.GetNameInfo(X509NameType.SimpleName, true) + "\n"
                    + container.qCert.NotAfter + "\n" + container.qCert.GetSerialNumberString() + "\n";
            }
            else
            {
                // The empty caption line pairs with the NoCertificate value so that KeyCreated
                // stays level with the creation time.
                labelCaptions.Text += "\n";
                labelValues.Text += Texts.NoCertificate + "\n";
            }
            labelCaptions.Text += Texts.KeyCreated;
            labelValues.Text += container.keyPairCreationTime;
        }

        #region Component Designer generated code

        private System.Windows.Forms.Label labelCaptions;
        private System.Windows.Forms.Label labelValues;

        private void InitializeComponent()
        {
            this.labelCaptions = new System.Windows.Forms.Label();
            this.labelValues = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelCaptions
            // 
            this.labelCaptions.Location = new System.Drawing.Point(3, 3);
            this.labelCaptions.Name = "labelCaptions";
            this.labelCaptions.Size = new System.Drawing.Size(100, 122);
            this.labelCaptions.TabIndex = 0;
            // 
            // labelValues
            // 
            this.labelValues.Location = new System.Drawing.Point(109, 3);
            this.labelValues.Name = "labelValues";
            this.labelValues.Size = new System.Drawing.Size(317, 122);
            this.labelValues.TabIndex = 1;
            // 
            // ObjectView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelCaptions);
            this.Controls.Add(this.labelValues);
            this.Name = "ObjectView";
            this.Size = new System.Drawing.Size(429, 128);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
