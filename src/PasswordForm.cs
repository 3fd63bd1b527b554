/*
 * Shows one masked field whose text the caller reads through PasswordText once ShowDialog returns
 * OK.
 */
using System;
using System.Windows.Forms;

namespace SecureStore.Manager
{
	/// <summary>
	/// Asks for the password of a key pair file.
	/// </summary>
	public class PasswordForm : System.Windows.Forms.Form
	{
		public PasswordForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The OK button closes the dialog on its own, without any check, so this can be empty.
		/// </summary>
		public string PasswordText
		{
			get { return textPassword.Text; }
		}

		private void PasswordForm_Load(object sender, EventArgs e)
		{
			// Texts are set at Load, replacing the designer's placeholders.
			Text = Texts.PasswordTitle;
			label.Text = Texts.Password;
			buttonOK.Text = Texts.Ok;
			buttonCancel.Text = Texts.Cancel;
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.Label label;
		private System.Windows.Forms.TextBox textPassword;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private void InitializeComponent()
		{
			this.label = new System.Windows.Forms.Label();
			this.textPassword = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(12, 15);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(100, 13);
			this.label.TabIndex = 0;
			this.label.Text = "???";
			// 
			// textPassword
			// 
			this.textPassword.Location = new System.Drawing.Point(118, 12);
			this.textPassword.Name = "textPassword";
			this.textPassword.Size = new System.Drawing.Size(182, 20);
			this.textPassword.TabIndex = 1;
			this.textPassword.UseSystemPasswordChar = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(144, 46);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "???";
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(225, 46);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "???";
			// 
			// PasswordForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(314, 81);
			this.Controls.Add(this.label);
			this.Controls.Add(this.textPassword);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "???";
			this.Load += new System.EventHandler(this.PasswordForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
