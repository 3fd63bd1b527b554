/*
 * Collects a store PIN change, unblock or first setting in one dialog. The constructor fixes the
 * mode, the Load handler puts that mode's texts on the title and first label, and the OK handler
 * closes with OK only once the fields pass its checks. After ShowDialog returns OK the caller
 * reads CurrentPinPukText and NewPinText; Cancel and Escape close with Cancel through the
 * designer's CancelButton.
 */
using System;
using System.Windows.Forms;

namespace SecureStore.Manager
{
	/// <summary>
	/// Chooses the dialog's title, what the first field asks for, and whether that field is shown
	/// and checked.
	/// </summary>
	public enum ChangeUnblockPinFormType
	{
		ChangeStorePin,
		UnblockStorePin,
		InitStorePin
	}

	/// <summary>
	/// Asks for the current store PIN (change) or the PUK (unblock), none for init, and the new
	/// store PIN twice.
	/// </summary>
	public class ChangeUnblockPinForm : System.Windows.Forms.Form
	{
		private ChangeUnblockPinFormType _type;

		public ChangeUnblockPinForm(ChangeUnblockPinFormType type)
		{
			InitializeComponent();
			_type = type;
		}

		public string CurrentPinPukText
		{
			get { return textCurrent.Text; }
		}

		public string NewPinText
		{
			get { return textNew.Text; }
		}

		private void ChangeUnblockPinForm_Load(object sender, EventArgs e)
		{
			if (_type == ChangeUnblockPinFormType.ChangeStorePin)
			{
				Text = Texts.ChangeStorePinTitle;
				labelCurrent.Text = Texts.CurrentStorePin;
			}
			else if (_type == ChangeUnblockPinFormType.UnblockStorePin)
			{
				Text = Texts.UnblockStorePinTitle;
				labelCurrent.Text = Texts.Puk;
			}
			else
			{
				Text = Texts.InitStorePinTitle;
				// Init asks only for the new PIN, so the current field is hidden and the OK check
				// skips it.
				labelCurrent.Visible = textCurrent.Visible = false;
			}
			labelNew.Text = Texts.NewPin;
			labelRepeat.Text = Texts.RepeatPin;
			buttonOK.Text = Texts.Ok;
			buttonCancel.Text = Texts.Cancel;
		}

		/// <summary>
		/// Refuses an empty field or a repeat that differs; the dialog then stays open.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Comparison is exact and untrimmed: a field holding only spaces counts as filled, and
			// "1234" against "1234 " is refused as differing.
			if ((_type != ChangeUnblockPinFormType.InitStorePin && textCurrent.Text == "") || textNew.Text == "" || textRepeat.Text == "")
				MessageBox.Show(Texts.FieldEmpty, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else if (textNew.Text != textRepeat.Text)
				MessageBox.Show(Texts.PinsDiffer, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else
				DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.Label labelCurrent;
		private System.Windows.Forms.TextBox textCurrent;
		private System.Windows.Forms.Label labelNew;
		private System.Windows.Forms.TextBox textNew;
		private System.Windows.Forms.Label labelRepeat;
		private System.Windows.Forms.TextBox textRepeat;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private void InitializeComponent()
		{
			this.labelCurrent = new System.Windows.Forms.Label();
			this.textCurrent = new System.Windows.Forms.TextBox();
			this.labelNew = new System.Windows.Forms.Label();
			this.textNew = new System.Windows.Forms.TextBox();
			this.labelRepeat = new System.Windows.Forms.Label();
			this.textRepeat = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelCurrent
			// 
			this.labelCurrent.Location = new System.Drawing.Point(12, 15);
			this.labelCurrent.Name = "labelCurrent";
			this.labelCurrent.Size = new System.Drawing.Size(130, 13);
			this.labelCurrent.TabIndex = 0;
			this.labelCurrent.Text = "???";
			// 
			// textCurrent
			// 
			this.textCurrent.Location = new System.Drawing.Point(150, 12);
			this.textCurrent.Name = "textCurrent";
			this.textCurrent.Size = new System.Drawing.Size(150, 20);
			this.textCurrent.TabIndex = 1;
			this.textCurrent.UseSystemPasswordChar = true;
			// 
			// labelNew
			// 
			this.labelNew.Location = new System.Drawing.Point(12, 45);
			this.labelNew.Name = "labelNew";
			this.labelNew.Size = new System.Drawing.Size(130, 13);
			this.labelNew.TabIndex = 2;
			this.labelNew.Text = "???";
			// 
			// textNew
			// 
			this.textNew.Location = new System.Drawing.Point(150, 42);
			this.textNew.Name = "textNew";
			this.textNew.Size = new System.Drawing.Size(150, 20);
			this.textNew.TabIndex = 3;
			this.textNew.UseSystemPasswordChar = true;
			// 
			// labelRepeat
			// 
			this.labelRepeat.Location = new System.Drawing.Point(12, 75);
			this.labelRepeat.Name = "labelRepeat";
			this.labelRepeat.Size = new System.Drawing.Size(130, 13);
			this.labelRepeat.TabIndex = 4;
			this.labelRepeat.Text = "???";
			// 
			// textRepeat
			// 
			this.textRepeat.Location = new System.Drawing.Point(150, 72);
			this.textRepeat.Name = "textRepeat";
			this.textRepeat.Size = new System.Drawing.Size(150, 20);
			this.textRepeat.TabIndex = 5;
			this.textRepeat.UseSystemPasswordChar = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(144, 106);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "???";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(225, 106);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "???";
			// 
			// ChangeUnblockPinForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(314, 141);
			this.Controls.Add(this.labelCurrent);
			this.Controls.Add(this.textCurrent);
			this.Controls.Add(this.labelNew);
			this.Controls.Add(this.textNew);
			this.Controls.Add(this.labelRepeat);
			this.Controls.Add(this.textRepeat);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeUnblockPinForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "???";
			this.Load += new System.EventHandler(this.ChangeUnblockPinForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
