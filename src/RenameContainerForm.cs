/*
 * Edits a container name in one text field; the caller may prefill it through ContainerText and
 * reads it back after ShowDialog returns OK, which the OK handler allows only for non-empty text.
 */
using System;
using System.Windows.Forms;

namespace SecureStore.Manager
{
	/// <summary>
	/// Asks for a container's new name.
	/// </summary>
	public class RenameContainerForm : System.Windows.Forms.Form
	{
		public RenameContainerForm()
		{
			InitializeComponent();
		}

		public string ContainerText
		{
			get { return textContainer.Text; }
			// Set before showing so the field starts with the current name.
			set { textContainer.Text = value; }
		}

		private void RenameContainerForm_Load(object sender, EventArgs e)
		{
			Text = Texts.RenameContainerTitle;
			label.Text = Texts.ContainerName;
			buttonOK.Text = Texts.Ok;
			buttonCancel.Text = Texts.Cancel;
		}

		/// <summary>
		/// Refuses an empty name; the dialog then stays open.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Only exactly empty text is refused; a name made of spaces passes.
			if (textContainer.Text == "")
				MessageBox.Show(Texts.FieldEmpty, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else
				DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.Label label;
		private System.Windows.Forms.TextBox textContainer;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private void InitializeComponent()
		{
			this.label = new System.Windows.Forms.Label();
			this.textContainer = new System.Windows.Forms.TextBox();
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
			// textContainer
			// 
			this.textContainer.Location = new System.Drawing.Point(118, 12);
			this.textContainer.Name = "textContainer";
			this.textContainer.Size = new System.Drawing.Size(182, 20);
			this.textContainer.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(144, 46);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "???";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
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
			// RenameContainerForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(314, 81);
			this.Controls.Add(this.label);
			this.Controls.Add(this.textContainer);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RenameContainerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "???";
			this.Load += new System.EventHandler(this.RenameContainerForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
