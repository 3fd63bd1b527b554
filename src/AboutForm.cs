using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SecureStore.Manager {
    public class AboutForm: Form {
        private IContainer components;
        private Label labelProduct;
        private Label labelCopyright;
        private Button buttonOK;

        public AboutForm() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs on Load, after InitializeComponent, and replaces each "???" placeholder with text
        /// from Texts.
        /// </summary>
        private void AboutForm_Load(object sender, EventArgs e) {
            this.Text = Texts.AboutTitle;
            this.labelProduct.Text = "Northwind SecureStore " + Program.Config.Version ?? "";
            this.labelCopyright.Text = "Copyright (C) 2011-2017 Example Trust Services Ltd.";
            this.buttonOK.Text = Texts.Ok;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (null != this.components)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting buttonOK as CancelButton lets Escape close the form.
        /// </summary>
        private void InitializeComponent() {
            this.labelProduct = new Label();
            this.labelCopyright = new Label();
            this.buttonOK = new Button();
            base.SuspendLayout();
            this.labelProduct.AutoSize = true;
            this.labelProduct.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 238);
            this.labelProduct.Location = new Point(35, 31);
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.Size = new Size(28, 13);
            this.labelProduct.TabIndex = 0;
            this.labelProduct.Text = "???";
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 238);
            this.labelCopyright.Location = new Point(35, 58);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new Size(28, 13);
            this.labelCopyright.TabIndex = 1;
            this.labelCopyright.Text = "???";
            this.buttonOK.BackColor = SystemColors.Control;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Location = new Point(416, 26);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "???";
            this.buttonOK.UseVisualStyleBackColor = false;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            base.CancelButton = this.buttonOK;
            base.ClientSize = new Size(527, 105);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.labelCopyright);
            base.Controls.Add(this.labelProduct);
            base.FormBorderStyle = FormBorderStyle.Fixed3D;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AboutForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "???";
            base.Load += new EventHandler(this.AboutForm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
