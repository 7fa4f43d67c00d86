using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dialogs
{
	internal class AboutForm : Form
	{
		private System.ComponentModel.IContainer components;
		private PictureBox logoPictureBox;
		private Label titleCaptionLabel;
		private Label versionCaptionLabel;
		private Label copyrightCaptionLabel;
		private Label companyCaptionLabel;
		private TextBox descriptionTextBox;
		private Button okButton;
		private Label licenseHeaderLabel;
		private TableLayoutPanel fileSupportTable;
		private Label fileLimitHeaderLabel;
		private Label fileTypeHeaderLabel;
		private Label label_app_title;
		private Label versionLabel;
		private Label copyrightLabel;
		private Label companyLabel;
		private Label licenseLabel;
		private Label emlLimitLabel;
		private Label emlCaptionLabel;
		private Label msgLimitLabel;
		private Label msgCaptionLabel;
		private Label nsfLimitLabel;
		private Label nsfCaptionLabel;
		private Label mboxLimitLabel;
		private Label mboxCaptionLabel;
		private Label pstLimitLabel;
		private Label pstCaptionLabel;
		private Label ostLimitLabel;
		private Label ostCaptionLabel;
		private Label edbLimitLabel;
		private Label edbCaptionLabel;
		private Label infoCaptionLabel1;
		private Label infoValueLabel1;
		private Label infoValueLabel2;
		private Label infoCaptionLabel2;

		/// <summary>
		/// Shown after the "Lisense:" prefix; if never set, String.Format renders null as empty
		/// text.
		/// </summary>
		private string appId;
		
		private EmailRecoverySoftware.Product product_info;
		
		private EmailRecoverySoftware.Lisense lisenseConfig;
		
		public AboutForm() {
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Lays out a fixed dialog. The table holds the header row at row 0, then one format per
		/// row from 1 to 7, with its caption in column 0 and its limit in column 1. The okButton is
		/// the AcceptButton with DialogResult Cancel, so both Enter and a click close the dialog
		/// with Cancel.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			FontFamily fontFamily = SystemFonts.DefaultFont.FontFamily;
			this.titleCaptionLabel = new Label();
			this.versionCaptionLabel = new Label();
			this.copyrightCaptionLabel = new Label();
			this.companyCaptionLabel = new Label();
			this.descriptionTextBox = new TextBox();
			this.okButton = new Button();
			this.logoPictureBox = new PictureBox();
			this.licenseHeaderLabel = new Label();
			this.fileSupportTable = new TableLayoutPanel();
			this.fileTypeHeaderLabel = new Label();
			this.fileLimitHeaderLabel = new Label();
			this.label_app_title = new Label();
			this.versionLabel = new Label();
			this.copyrightLabel = new Label();
			this.companyLabel = new Label();
			this.licenseLabel = new Label();
			this.edbCaptionLabel = new Label();
			this.edbLimitLabel = new Label();
			this.ostCaptionLabel = new Label();
			this.ostLimitLabel = new Label();
			this.pstCaptionLabel = new Label();
			this.pstLimitLabel = new Label();
			this.mboxCaptionLabel = new Label();
			this.mboxLimitLabel = new Label();
			this.nsfCaptionLabel = new Label();
			this.nsfLimitLabel = new Label();
			this.msgCaptionLabel = new Label();
			this.msgLimitLabel = new Label();
			this.emlCaptionLabel = new Label();
			this.emlLimitLabel = new Label();
			this.infoCaptionLabel1 = new Label();
			this.infoValueLabel1 = new Label();
			this.infoValueLabel2 = new Label();
			this.infoCaptionLabel2 = new Label();
			((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
			this.fileSupportTable.SuspendLayout();
			this.SuspendLayout();
			// 
			// titleCaptionLabel
			// 
			this.titleCaptionLabel.AutoSize = true;
			this.titleCaptionLabel.Location = new Point(119, 9);
			this.titleCaptionLabel.Margin = new Padding(6, 0, 3, 0);
			this.titleCaptionLabel.MaximumSize = new Size(0, 17);
			this.titleCaptionLabel.Name = "titleCaptionLabel";
			this.titleCaptionLabel.Size = new Size(84, 13);
			this.titleCaptionLabel.TabIndex = 19;
			this.titleCaptionLabel.Text = "titleCaptionLabel";
			this.titleCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// versionCaptionLabel
			// 
			this.versionCaptionLabel.AutoSize = true;
			this.versionCaptionLabel.Location = new Point(119, 32);
			this.versionCaptionLabel.Margin = new Padding(6, 0, 3, 0);
			this.versionCaptionLabel.MaximumSize = new Size(0, 17);
			this.versionCaptionLabel.Name = "versionCaptionLabel";
			this.versionCaptionLabel.Size = new Size(51, 13);
			this.versionCaptionLabel.TabIndex = 0;
			this.versionCaptionLabel.Text = "versionCaptionLabel";
			this.versionCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// copyrightCaptionLabel
			// 
			this.copyrightCaptionLabel.AutoSize = true;
			this.copyrightCaptionLabel.Location = new Point(119, 55);
			this.copyrightCaptionLabel.Margin = new Padding(6, 0, 3, 0);
			this.copyrightCaptionLabel.MaximumSize = new Size(0, 17);
			this.copyrightCaptionLabel.Name = "copyrightCaptionLabel";
			this.copyrightCaptionLabel.Size = new Size(60, 13);
			this.copyrightCaptionLabel.TabIndex = 21;
			this.copyrightCaptionLabel.Text = "copyrightCaptionLabel";
			this.copyrightCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// companyCaptionLabel
			// 
			this.companyCaptionLabel.AutoSize = true;
			this.companyCaptionLabel.Location = new Point(119, 78);
			this.companyCaptionLabel.Margin = new Padding(6, 0, 3, 0);
			this.companyCaptionLabel.MaximumSize = new Size(0, 17);
			this.companyCaptionLabel.Name = "companyCaptionLabel";
			this.companyCaptionLabel.Size = new Size(91, 13);
			this.companyCaptionLabel.TabIndex = 22;
			this.companyCaptionLabel.Text = "companyCaptionLabel";
			this.companyCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// descriptionTextBox
			// 
			this.descriptionTextBox.Font = new Font(fontFamily, 14.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.descriptionTextBox.Location = new Point(7, 392);
			this.descriptionTextBox.Margin = new Padding(6, 3, 3, 3);
			this.descriptionTextBox.Multiline = true;
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.ReadOnly = true;
			this.descriptionTextBox.ScrollBars = ScrollBars.Both;
			this.descriptionTextBox.Size = new Size(449, 84);
			this.descriptionTextBox.TabIndex = 23;
			this.descriptionTextBox.TabStop = false;
			this.descriptionTextBox.Text = resources.GetString("descriptionTextBox.Text");
			// 
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.okButton.DialogResult = DialogResult.Cancel;
			this.okButton.Location = new Point(377, 482);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 24;
			this.okButton.Text = "okButton";
			// 
			// logoPictureBox
			// 
			this.logoPictureBox.Image = ((Image)(resources.GetObject("logoPictureBox.Image")));
			this.logoPictureBox.Location = new Point(7, 9);
			this.logoPictureBox.Name = "logoPictureBox";
			this.logoPictureBox.Size = new Size(106, 107);
			this.logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.logoPictureBox.TabIndex = 12;
			this.logoPictureBox.TabStop = false;
			// 
			// licenseHeaderLabel
			// 
			this.licenseHeaderLabel.AutoSize = true;
			this.licenseHeaderLabel.Font = new Font(fontFamily, 12.25F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
			this.licenseHeaderLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.licenseHeaderLabel.Location = new Point(4, 148);
			this.licenseHeaderLabel.Name = "licenseHeaderLabel";
			this.licenseHeaderLabel.Size = new Size(158, 16);
			this.licenseHeaderLabel.TabIndex = 25;
			this.licenseHeaderLabel.Text = "licenseHeaderLabel";
			// 
			// fileSupportTable
			// 
			this.fileSupportTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Inset;
			this.fileSupportTable.ColumnCount = 2;
			this.fileSupportTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 62.86408F));
			this.fileSupportTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 37.13592F));
			this.fileSupportTable.Controls.Add(this.emlLimitLabel, 1, 7);
			this.fileSupportTable.Controls.Add(this.emlCaptionLabel, 0, 7);
			this.fileSupportTable.Controls.Add(this.msgLimitLabel, 1, 6);
			this.fileSupportTable.Controls.Add(this.msgCaptionLabel, 0, 6);
			this.fileSupportTable.Controls.Add(this.nsfLimitLabel, 1, 5);
			this.fileSupportTable.Controls.Add(this.nsfCaptionLabel, 0, 5);
			this.fileSupportTable.Controls.Add(this.mboxLimitLabel, 1, 4);
			this.fileSupportTable.Controls.Add(this.mboxCaptionLabel, 0, 4);
			this.fileSupportTable.Controls.Add(this.pstLimitLabel, 1, 3);
			this.fileSupportTable.Controls.Add(this.pstCaptionLabel, 0, 3);
			this.fileSupportTable.Controls.Add(this.ostLimitLabel, 1, 2);
			this.fileSupportTable.Controls.Add(this.ostCaptionLabel, 0, 2);
			this.fileSupportTable.Controls.Add(this.edbLimitLabel, 1, 1);
			this.fileSupportTable.Controls.Add(this.edbCaptionLabel, 0, 1);
			this.fileSupportTable.Controls.Add(this.fileLimitHeaderLabel, 1, 0);
			this.fileSupportTable.Controls.Add(this.fileTypeHeaderLabel, 0, 0);
			this.fileSupportTable.Location = new Point(7, 168);
			this.fileSupportTable.Name = "fileSupportTable";
			this.fileSupportTable.Padding = new Padding(5, 8, 8, 8);
			this.fileSupportTable.RowCount = 8;
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
			this.fileSupportTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.fileSupportTable.Size = new Size(457, 221);
			this.fileSupportTable.TabIndex = 26;
			// 
			// fileTypeHeaderLabel
			// 
			this.fileTypeHeaderLabel.AutoSize = true;
			this.fileTypeHeaderLabel.Dock = DockStyle.Fill;
			this.fileTypeHeaderLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
			this.fileTypeHeaderLabel.ForeColor = SystemColors.Highlight;
			this.fileTypeHeaderLabel.Location = new Point(10, 10);
			this.fileTypeHeaderLabel.Name = "fileTypeHeaderLabel";
			this.fileTypeHeaderLabel.Size = new Size(269, 23);
			this.fileTypeHeaderLabel.TabIndex = 0;
			this.fileTypeHeaderLabel.Text = "fileTypeHeaderLabel";
			this.fileTypeHeaderLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// fileLimitHeaderLabel
			// 
			this.fileLimitHeaderLabel.AutoSize = true;
			this.fileLimitHeaderLabel.Dock = DockStyle.Fill;
			this.fileLimitHeaderLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
			this.fileLimitHeaderLabel.ForeColor = SystemColors.Highlight;
			this.fileLimitHeaderLabel.Location = new Point(287, 10);
			this.fileLimitHeaderLabel.Name = "fileLimitHeaderLabel";
			this.fileLimitHeaderLabel.Size = new Size(157, 23);
			this.fileLimitHeaderLabel.TabIndex = 1;
			this.fileLimitHeaderLabel.Text = "fileLimitHeaderLabel";
			this.fileLimitHeaderLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label_app_title
			// 
			this.label_app_title.AutoSize = true;
			this.label_app_title.Location = new Point(223, 11);
			this.label_app_title.Name = "label_app_title";
			this.label_app_title.Size = new Size(16, 13);
			this.label_app_title.TabIndex = 27;
			this.label_app_title.Text = "label_app_title";
			this.label_app_title.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// versionLabel
			// 
			this.versionLabel.AutoSize = true;
			this.versionLabel.Location = new Point(223, 33);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new Size(22, 13);
			this.versionLabel.TabIndex = 28;
			this.versionLabel.Text = "label6";
			this.versionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// copyrightLabel
			// 
			this.copyrightLabel.AutoSize = true;
			this.copyrightLabel.Location = new Point(223, 59);
			this.copyrightLabel.Name = "copyrightLabel";
			this.copyrightLabel.Size = new Size(19, 13);
			this.copyrightLabel.TabIndex = 29;
			this.copyrightLabel.Text = "label2";
			this.copyrightLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// companyLabel
			// 
			this.companyLabel.AutoSize = true;
			this.companyLabel.Location = new Point(223, 80);
			this.companyLabel.Name = "companyLabel";
			this.companyLabel.Size = new Size(19, 13);
			this.companyLabel.TabIndex = 30;
			this.companyLabel.Text = "label3";
			this.companyLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// licenseLabel
			// 
			this.licenseLabel.AutoSize = true;
			this.licenseLabel.Font = new Font(fontFamily, 8.25F);
			this.licenseLabel.ForeColor = Color.Blue;
			this.licenseLabel.Location = new Point(164, 150);
			this.licenseLabel.Name = "licenseLabel";
			this.licenseLabel.Size = new Size(19, 13);
			this.licenseLabel.TabIndex = 31;
			this.licenseLabel.Text = "label7";
			// 
			// edbCaptionLabel
			// 
			this.edbCaptionLabel.AutoSize = true;
			this.edbCaptionLabel.Dock = DockStyle.Fill;
			this.edbCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.edbCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.edbCaptionLabel.Location = new Point(10, 35);
			this.edbCaptionLabel.Name = "edbCaptionLabel";
			this.edbCaptionLabel.Size = new Size(269, 23);
			this.edbCaptionLabel.TabIndex = 2;
			this.edbCaptionLabel.Text = "edbCaptionLabel";
			this.edbCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// edbLimitLabel
			// 
			this.edbLimitLabel.AutoSize = true;
			this.edbLimitLabel.Dock = DockStyle.Fill;
			this.edbLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.edbLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.edbLimitLabel.Location = new Point(287, 35);
			this.edbLimitLabel.Name = "edbLimitLabel";
			this.edbLimitLabel.Size = new Size(157, 23);
			this.edbLimitLabel.TabIndex = 3;
			this.edbLimitLabel.Text = "label12";
			this.edbLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ostCaptionLabel
			// 
			this.ostCaptionLabel.AutoSize = true;
			this.ostCaptionLabel.Dock = DockStyle.Fill;
			this.ostCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.ostCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.ostCaptionLabel.Location = new Point(10, 60);
			this.ostCaptionLabel.Name = "ostCaptionLabel";
			this.ostCaptionLabel.Size = new Size(269, 23);
			this.ostCaptionLabel.TabIndex = 4;
			this.ostCaptionLabel.Text = "ostCaptionLabel";
			this.ostCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ostLimitLabel
			// 
			this.ostLimitLabel.AutoSize = true;
			this.ostLimitLabel.Dock = DockStyle.Fill;
			this.ostLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.ostLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.ostLimitLabel.Location = new Point(287, 60);
			this.ostLimitLabel.Name = "ostLimitLabel";
			this.ostLimitLabel.Size = new Size(157, 23);
			this.ostLimitLabel.TabIndex = 5;
			this.ostLimitLabel.Text = "label5";
			this.ostLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pstCaptionLabel
			// 
			this.pstCaptionLabel.AutoSize = true;
			this.pstCaptionLabel.Dock = DockStyle.Fill;
			this.pstCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.pstCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.pstCaptionLabel.Location = new Point(10, 85);
			this.pstCaptionLabel.Name = "pstCaptionLabel";
			this.pstCaptionLabel.Size = new Size(269, 23);
			this.pstCaptionLabel.TabIndex = 6;
			this.pstCaptionLabel.Text = "pstCaptionLabel";
			this.pstCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pstLimitLabel
			// 
			this.pstLimitLabel.AutoSize = true;
			this.pstLimitLabel.Dock = DockStyle.Fill;
			this.pstLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.pstLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.pstLimitLabel.Location = new Point(287, 85);
			this.pstLimitLabel.Name = "pstLimitLabel";
			this.pstLimitLabel.Size = new Size(157, 23);
			this.pstLimitLabel.TabIndex = 7;
			this.pstLimitLabel.Text = "label15";
			this.pstLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// mboxCaptionLabel
			// 
			this.mboxCaptionLabel.AutoSize = true;
			this.mboxCaptionLabel.Dock = DockStyle.Fill;
			this.mboxCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.mboxCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.mboxCaptionLabel.Location = new Point(10, 110);
			this.mboxCaptionLabel.Name = "mboxCaptionLabel";
			this.mboxCaptionLabel.Size = new Size(269, 23);
			this.mboxCaptionLabel.TabIndex = 8;
			this.mboxCaptionLabel.Text = "mboxCaptionLabel";
			this.mboxCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// mboxLimitLabel
			// 
			this.mboxLimitLabel.AutoSize = true;
			this.mboxLimitLabel.Dock = DockStyle.Fill;
			this.mboxLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.mboxLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.mboxLimitLabel.Location = new Point(287, 110);
			this.mboxLimitLabel.Name = "mboxLimitLabel";
			this.mboxLimitLabel.Size = new Size(157, 23);
			this.mboxLimitLabel.TabIndex = 9;
			this.mboxLimitLabel.Text = "label4";
			this.mboxLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// nsfCaptionLabel
			// 
			this.nsfCaptionLabel.AutoSize = true;
			this.nsfCaptionLabel.Dock = DockStyle.Fill;
			this.nsfCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.nsfCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.nsfCaptionLabel.Location = new Point(10, 135);
			this.nsfCaptionLabel.Name = "nsfCaptionLabel";
			this.nsfCaptionLabel.Size = new Size(269, 23);
			this.nsfCaptionLabel.TabIndex = 10;
			this.nsfCaptionLabel.Text = "nsfCaptionLabel";
			this.nsfCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// nsfLimitLabel
			// 
			this.nsfLimitLabel.AutoSize = true;
			this.nsfLimitLabel.Dock = DockStyle.Fill;
			this.nsfLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.nsfLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.nsfLimitLabel.Location = new Point(287, 135);
			this.nsfLimitLabel.Name = "nsfLimitLabel";
			this.nsfLimitLabel.Size = new Size(157, 23);
			this.nsfLimitLabel.TabIndex = 11;
			this.nsfLimitLabel.Text = "label9";
			this.nsfLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// msgCaptionLabel
			// 
			this.msgCaptionLabel.AutoSize = true;
			this.msgCaptionLabel.Dock = DockStyle.Fill;
			this.msgCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.msgCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.msgCaptionLabel.Location = new Point(10, 160);
			this.msgCaptionLabel.Name = "msgCaptionLabel";
			this.msgCaptionLabel.Size = new Size(269, 23);
			this.msgCaptionLabel.TabIndex = 12;
			this.msgCaptionLabel.Text = "msgCaptionLabel";
			this.msgCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// msgLimitLabel
			// 
			this.msgLimitLabel.AutoSize = true;
			this.msgLimitLabel.Dock = DockStyle.Fill;
			this.msgLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.msgLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.msgLimitLabel.Location = new Point(287, 160);
			this.msgLimitLabel.Name = "msgLimitLabel";
			this.msgLimitLabel.Size = new Size(157, 23);
			this.msgLimitLabel.TabIndex = 13;
			this.msgLimitLabel.Text = "label19";
			this.msgLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// emlCaptionLabel
			// 
			this.emlCaptionLabel.AutoSize = true;
			this.emlCaptionLabel.Dock = DockStyle.Fill;
			this.emlCaptionLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.emlCaptionLabel.ForeColor = SystemColors.WindowFrame;
			this.emlCaptionLabel.Location = new Point(10, 185);
			this.emlCaptionLabel.Name = "emlCaptionLabel";
			this.emlCaptionLabel.Size = new Size(269, 26);
			this.emlCaptionLabel.TabIndex = 14;
			this.emlCaptionLabel.Text = "emlCaptionLabel";
			this.emlCaptionLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// emlLimitLabel
			// 
			this.emlLimitLabel.AutoSize = true;
			this.emlLimitLabel.Dock = DockStyle.Fill;
			this.emlLimitLabel.Font = new Font(fontFamily, 11.25F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
			this.emlLimitLabel.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.emlLimitLabel.Location = new Point(287, 185);
			this.emlLimitLabel.Name = "emlLimitLabel";
			this.emlLimitLabel.Size = new Size(157, 26);
			this.emlLimitLabel.TabIndex = 15;
			this.emlLimitLabel.Text = "label27";
			this.emlLimitLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// infoCaptionLabel1
			// 
			this.infoCaptionLabel1.AutoSize = true;
			this.infoCaptionLabel1.Location = new Point(119, 103);
			this.infoCaptionLabel1.Name = "infoCaptionLabel1";
			this.infoCaptionLabel1.Size = new Size(56, 13);
			this.infoCaptionLabel1.TabIndex = 32;
			this.infoCaptionLabel1.Text = "infoCaptionLabel1";
			// 
			// infoValueLabel1
			// 
			this.infoValueLabel1.AutoSize = true;
			this.infoValueLabel1.Location = new Point(223, 103);
			this.infoValueLabel1.Name = "infoValueLabel1";
			this.infoValueLabel1.Size = new Size(233, 13);
			this.infoValueLabel1.TabIndex = 33;
			this.infoValueLabel1.Text = "infoValueLabel1";
			this.infoValueLabel1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// infoValueLabel2
			// 
			this.infoValueLabel2.AutoSize = true;
			this.infoValueLabel2.Location = new Point(223, 130);
			this.infoValueLabel2.Name = "infoValueLabel2";
			this.infoValueLabel2.Size = new Size(141, 13);
			this.infoValueLabel2.TabIndex = 35;
			this.infoValueLabel2.Text = "infoValueLabel2";
			this.infoValueLabel2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// infoCaptionLabel2
			// 
			this.infoCaptionLabel2.AutoSize = true;
			this.infoCaptionLabel2.Location = new Point(119, 130);
			this.infoCaptionLabel2.Name = "infoCaptionLabel2";
			this.infoCaptionLabel2.Size = new Size(52, 13);
			this.infoCaptionLabel2.TabIndex = 34;
			this.infoCaptionLabel2.Text = "infoCaptionLabel2";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(465, 513);
			this.Controls.Add(this.infoValueLabel2);
			this.Controls.Add(this.infoCaptionLabel2);
			this.Controls.Add(this.infoValueLabel1);
			this.Controls.Add(this.infoCaptionLabel1);
			this.Controls.Add(this.licenseLabel);
			this.Controls.Add(this.companyLabel);
			this.Controls.Add(this.copyrightLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.label_app_title);
			this.Controls.Add(this.fileSupportTable);
			this.Controls.Add(this.licenseHeaderLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.descriptionTextBox);
			this.Controls.Add(this.companyCaptionLabel);
			this.Controls.Add(this.copyrightCaptionLabel);
			this.Controls.Add(this.versionCaptionLabel);
			this.Controls.Add(this.titleCaptionLabel);
			this.Controls.Add(this.logoPictureBox);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.Padding = new Padding(9);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "AboutForm";
			this.Load += new EventHandler(this.AboutForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
			this.fileSupportTable.ResumeLayout(false);
			this.fileSupportTable.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		/// <summary>
		/// Only read by the Load handler, so changes after the form has loaded do not reach the
		/// screen.
		/// </summary>
		public void SetRegisteredTo(string value) {
			appId = value;
		}
		
		public string GetRegisteredTo() {
			return appId;
		}
		
		public void SetProduct(EmailRecoverySoftware.Product value) {
			product_info = value;
		}
		
		public EmailRecoverySoftware.Product GetProduct() {
			return product_info;
		}
		
		public void SetLicense(EmailRecoverySoftware.Lisense value) {
			lisenseConfig = value;
		}
		
		public EmailRecoverySoftware.Lisense GetLicense() {
			return lisenseConfig;
		}
		
		public string GetAssemblyVersion() {
			return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
		
		public string GetAssemblyCopyright() {
			// The search is limited to attributes on the executing assembly; if there are none, an
			// empty string is returned and the label shows nothing.
			object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( System.Reflection.AssemblyCopyrightAttribute ), false );
			if ( attributes.Length == 0 ) {
				return "";
			}
			return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
		}
		
		public string GetAssemblyCompany() {
			object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( System.Reflection.AssemblyCompanyAttribute ), false );
			if ( attributes.Length == 0 ) {
				return "";
			}
			return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
		}
		
		private void AboutForm_Load(object sender, EventArgs e)
		{
			// The caption and the title label both need a non-null product at this point.
			this.Text = String.Format("About {0}", GetProduct().pd_title);
			versionLabel.Text=String.Format("Version {0}", this.GetAssemblyVersion());
			label_app_title.Text = GetProduct().pd_title;
			copyrightLabel.Text = this.GetAssemblyCopyright();
			companyLabel.Text = this.GetAssemblyCompany();
			licenseLabel.Text = String.Format("Lisense: {0}", this.GetRegisteredTo());
			// With no license, the limit column keeps its designer placeholder text.
			if(GetLicense() != null) {
				// A "*" value is shown as is, and any other value gets " files" appended, so "10"
				// becomes "10 files". The same rule is repeated for each format below.
				if(GetLicense().fileSupportEDB == "*") {
					edbLimitLabel.Text = GetLicense().fileSupportEDB;
				}else{
					edbLimitLabel.Text = GetLicense().fileSupportEDB+" files";
				}
				if(GetLicense().fileSupportEML == "*") {
					emlLimitLabel.Text = GetLicense().fileSupportEML;
				}else{
					emlLimitLabel.Text = GetLicense().fileSupportEML+" files";
				}
				if(GetLicense().fileSupportMBOX == "*") {
					mboxLimitLabel.Text = GetLicense().fileSupportMBOX;
				}else{
					mboxLimitLabel.Text = GetLicense().fileSupportMBOX+" files";
				}
				if(GetLicense().fileSupportMSG == "*") {
					msgLimitLabel.Text = GetLicense().fileSupportMSG;
				}else{
					msgLimitLabel.Text = GetLicense().fileSupportMSG+" files";
				}
				if(GetLicense().fileSupportNSF == "*") {
					nsfLimitLabel.Text = GetLicense().fileSupportNSF;
				}else{
					nsfLimitLabel.Text = GetLicense().fileSupportNSF+" files";
				}
				if(GetLicense().fileSupportOST == "*") {
					ostLimitLabel.Text = GetLicense().fileSupportOST;
				}else{
					ostLimitLabel.Text = GetLicense().fileSupportOST+" files";
				}
				if(GetLicense().fileSupportPST == "*") {
					pstLimitLabel.Text = GetLicense().fileSupportPST;
				}else{
					pstLimitLabel.Text = GetLicense().fileSupportPST+" files";
				}
			}
		}
		
	}
}
