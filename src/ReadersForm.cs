using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SecureStore.Manager
{
	/// <summary>
	/// Lets the user take a reader from the list that its Owner (ApplicationForm) reads. The form is
	/// the browser's ObjectForScripting, so each reader's link calls TakeReader.
	/// </summary>
	[ComVisible(true)]
	public class ReadersForm : System.Windows.Forms.Form
	{
		public bool IsFirstSelectReader { get; set; }
		public bool Reload { get; set; }
		public string Reader { get; set; }
		public string Status { get; set; }

		public ReadersForm()
		{
			InitializeComponent();
			web.ObjectForScripting = this;
		}

		/// <summary>
		/// A reload, or the first selection with one reader that holds a card, takes the reader without
		/// asking; otherwise the list is shown.
		/// </summary>
		private void ReadersForm_Load(object sender, EventArgs e)
		{
			ApplicationForm owner = (ApplicationForm)Owner;
			Text = Texts.ReadersTitle;
			buttonCancel.Text = Texts.Cancel;
			owner.LoadReadersList();
			int id;
			uint hid;
			string label, status;
			if (Reload && !String.IsNullOrEmpty(Reader))
			{
				Status = owner.GetStatus(Reader);
				TakeCard(true);
			}
			else if (IsFirstSelectReader && owner.IsOnlyOneReader(out id, out hid, out label, out status) && status == "CARD_PRESENT")
			{
				Reader = label;
				Status = status;
				TakeCard(false);
			}
			else
				web.DocumentText = owner.TransformReadersList();
		}

		/// <summary>
		/// Loads the card of Reader when it holds one, and closes with OK either way.
		/// </summary>
		private void TakeCard(bool reload)
		{
			ApplicationForm owner = (ApplicationForm)Owner;
			if (Status == "CARD_PRESENT")
			{
				owner.SelectCard(Reader);
				owner.LoadCard(reload);
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Called by a reader's link: takes a reader that holds a card; without a card it says so
		/// and the list stays open.
		/// </summary>
		public void TakeReader(string reader)
		{
			try
			{
				string status = ((ApplicationForm)Owner).GetStatus(reader);
				if (status != "CARD_PRESENT")
				{
					MessageBox.Show(Texts.NoCardInReader, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				Reader = reader;
				Status = status;
				TakeCard(false);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.WebBrowser web;
		private System.Windows.Forms.Button buttonCancel;

		private void InitializeComponent()
		{
			this.web = new System.Windows.Forms.WebBrowser();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// web
			// 
			this.web.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.web.Location = new System.Drawing.Point(12, 12);
			this.web.MinimumSize = new System.Drawing.Size(20, 20);
			this.web.Name = "web";
			this.web.Size = new System.Drawing.Size(460, 200);
			this.web.TabIndex = 0;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(397, 222);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "???";
			// 
			// ReadersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(484, 257);
			this.Controls.Add(this.web);
			this.Controls.Add(this.buttonCancel);
			this.MinimizeBox = false;
			this.Name = "ReadersForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "???";
			this.Load += new System.EventHandler(this.ReadersForm_Load);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
