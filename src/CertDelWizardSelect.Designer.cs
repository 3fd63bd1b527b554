namespace SecureStore.Manager
{
    partial class CertDelWizardSelect
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertDelWizardSelect));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cardIdDisplay = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.objectView2 = new ObjectView();
            this.labelRec2 = new System.Windows.Forms.Label();
            this.labelContainer2 = new System.Windows.Forms.Button();
            this.buttonDel2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.objectView1 = new ObjectView();
            this.labelRec1 = new System.Windows.Forms.Label();
            this.labelContainer1 = new System.Windows.Forms.Button();
            this.buttonDel1 = new System.Windows.Forms.Button();
            this.labelFoundCerts = new System.Windows.Forms.Label();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cardIdDisplay)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel1.Controls.Add(this.cardIdDisplay);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel2.Controls.Add(this.labelFoundCerts);
            this.splitContainer1.Size = new System.Drawing.Size(635, 468);
            this.splitContainer1.SplitterDistance = 62;
            this.splitContainer1.TabIndex = 0;
            // 
            // cardIdDisplay
            // 
            this.cardIdDisplay.AllowUserToResizeColumns = false;
            this.cardIdDisplay.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.LemonChiffon;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.cardIdDisplay.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.cardIdDisplay.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.cardIdDisplay.ColumnHeadersVisible = false;
            this.cardIdDisplay.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LemonChiffon;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.LemonChiffon;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.cardIdDisplay.DefaultCellStyle = dataGridViewCellStyle2;
            this.cardIdDisplay.GridColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.cardIdDisplay.Location = new System.Drawing.Point(12, 3);
            this.cardIdDisplay.Name = "cardIdDisplay";
            this.cardIdDisplay.ReadOnly = true;
            this.cardIdDisplay.RowHeadersVisible = false;
            this.cardIdDisplay.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.cardIdDisplay.ShowEditingIcon = false;
            this.cardIdDisplay.Size = new System.Drawing.Size(435, 53);
            this.cardIdDisplay.TabIndex = 0;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column1.DividerWidth = 1;
            this.Column1.HeaderText = "Column1";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.FillWeight = 200F;
            this.Column2.HeaderText = "Column2";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.objectView2);
            this.groupBox2.Controls.Add(this.labelRec2);
            this.groupBox2.Controls.Add(this.labelContainer2);
            this.groupBox2.Controls.Add(this.buttonDel2);
            this.groupBox2.Location = new System.Drawing.Point(12, 213);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(611, 176);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            // 
            // objectView2
            // 
            this.objectView2.Location = new System.Drawing.Point(6, 42);
            this.objectView2.Name = "objectView2";
            this.objectView2.Size = new System.Drawing.Size(429, 128);
            this.objectView2.TabIndex = 5;
            // 
            // labelRec2
            // 
            this.labelRec2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRec2.ForeColor = System.Drawing.Color.Green;
            this.labelRec2.Location = new System.Drawing.Point(450, 42);
            this.labelRec2.Name = "labelRec2";
            this.labelRec2.Size = new System.Drawing.Size(146, 43);
            this.labelRec2.TabIndex = 4;
            this.labelRec2.Text = "???";
            this.labelRec2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelRec2.Visible = false;
            // 
            // labelContainer2
            // 
            this.labelContainer2.Enabled = false;
            this.labelContainer2.Location = new System.Drawing.Point(6, 13);
            this.labelContainer2.Name = "labelContainer2";
            this.labelContainer2.Size = new System.Drawing.Size(75, 23);
            this.labelContainer2.TabIndex = 3;
            this.labelContainer2.Text = "???";
            this.labelContainer2.UseVisualStyleBackColor = true;
            // 
            // buttonDel2
            // 
            this.buttonDel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonDel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDel2.ForeColor = System.Drawing.Color.Red;
            this.buttonDel2.Location = new System.Drawing.Point(450, 89);
            this.buttonDel2.Margin = new System.Windows.Forms.Padding(12, 36, 12, 36);
            this.buttonDel2.Name = "buttonDel2";
            this.buttonDel2.Size = new System.Drawing.Size(146, 51);
            this.buttonDel2.TabIndex = 1;
            this.buttonDel2.Text = "???";
            this.buttonDel2.UseVisualStyleBackColor = true;
            this.buttonDel2.Click += new System.EventHandler(this.buttonDel2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.objectView1);
            this.groupBox1.Controls.Add(this.labelRec1);
            this.groupBox1.Controls.Add(this.labelContainer1);
            this.groupBox1.Controls.Add(this.buttonDel1);
            this.groupBox1.Location = new System.Drawing.Point(12, 28);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(611, 176);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // objectView1
            // 
            this.objectView1.Location = new System.Drawing.Point(6, 42);
            this.objectView1.Name = "objectView1";
            this.objectView1.Size = new System.Drawing.Size(429, 128);
            this.objectView1.TabIndex = 6;
            // 
            // labelRec1
            // 
            this.labelRec1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRec1.ForeColor = System.Drawing.Color.Green;
            this.labelRec1.Location = new System.Drawing.Point(450, 42);
            this.labelRec1.Name = "labelRec1";
            this.labelRec1.Size = new System.Drawing.Size(146, 41);
            this.labelRec1.TabIndex = 5;
            this.labelRec1.Text = "???";
            this.labelRec1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelRec1.Visible = false;
            // 
            // labelContainer1
            // 
            this.labelContainer1.Enabled = false;
            this.labelContainer1.Location = new System.Drawing.Point(6, 13);
            this.labelContainer1.Name = "labelContainer1";
            this.labelContainer1.Size = new System.Drawing.Size(75, 23);
            this.labelContainer1.TabIndex = 2;
            this.labelContainer1.Text = "???";
            this.labelContainer1.UseVisualStyleBackColor = true;
            // 
            // buttonDel1
            // 
            this.buttonDel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonDel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDel1.ForeColor = System.Drawing.Color.Red;
            this.buttonDel1.Location = new System.Drawing.Point(450, 89);
            this.buttonDel1.Margin = new System.Windows.Forms.Padding(12, 36, 12, 36);
            this.buttonDel1.Name = "buttonDel1";
            this.buttonDel1.Size = new System.Drawing.Size(146, 51);
            this.buttonDel1.TabIndex = 1;
            this.buttonDel1.Text = "???";
            this.buttonDel1.UseVisualStyleBackColor = true;
            this.buttonDel1.Click += new System.EventHandler(this.buttonDel1_Click);
            // 
            // labelFoundCerts
            // 
            this.labelFoundCerts.AutoSize = true;
            this.labelFoundCerts.Location = new System.Drawing.Point(12, 12);
            this.labelFoundCerts.Name = "labelFoundCerts";
            this.labelFoundCerts.Size = new System.Drawing.Size(25, 13);
            this.labelFoundCerts.TabIndex = 0;
            this.labelFoundCerts.Text = "???";
            // 
            // CertDelWizardSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(635, 468);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CertDelWizardSelect";
            this.Text = "???";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertDelWizardSelect_FormClosing);
            this.Load += new System.EventHandler(this.CertDelWizardSelect_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cardIdDisplay)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView cardIdDisplay;
        private System.Windows.Forms.Label labelFoundCerts;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonDel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonDel2;
        private System.Windows.Forms.Button labelContainer1;
        private System.Windows.Forms.Button labelContainer2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.Label labelRec2;
        private System.Windows.Forms.Label labelRec1;
        private ObjectView objectView2;
        private ObjectView objectView1;
    }
}
