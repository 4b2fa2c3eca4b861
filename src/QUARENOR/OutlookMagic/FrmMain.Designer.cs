using System.Drawing;
using System.Windows.Forms;

namespace QUARENOR.OutlookMagic
{
	partial class FrmMain
	{
		/// <summary>
		/// Creates the window's controls: the menu, the source row and its grid, the options, the
		/// destination row, the progress and the buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();

			// Menu
			this.openToolStripMenuItem = new ToolStripMenuItem("&Open...");
			this.activateToolStripMenuItem = new ToolStripMenuItem("&Activate...");
			this.dllRegisterToolStripMenuItem = new ToolStripMenuItem("&DLL Register") { Visible = false };
			this.exitToolStripMenuItem = new ToolStripMenuItem("E&xit");
			this.actionsToolStripMenuItem = new ToolStripMenuItem("&Actions");
			this.actionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.openToolStripMenuItem, this.activateToolStripMenuItem, this.dllRegisterToolStripMenuItem, this.exitToolStripMenuItem });
			this.helpContentsToolStripMenuItem = new ToolStripMenuItem("&Help Contents");
			this.aboutUsToolStripMenuItem = new ToolStripMenuItem("About &Us");
			this.helpToolStripMenuItem = new ToolStripMenuItem("&Help");
			this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.helpContentsToolStripMenuItem, this.aboutUsToolStripMenuItem });
			this.menuStrip1 = new MenuStrip();
			this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.actionsToolStripMenuItem, this.helpToolStripMenuItem });

			// Source folder and its Outlook data files
			this.label1 = new Label() { Text = "Source folder:", Location = new Point(8, 9), AutoSize = true };
			this.txtBrowse = new TextBox() { Location = new Point(110, 6), Width = 420, ReadOnly = true };
			this.btnBrowse = new Button() { Text = "Browse...", Location = new Point(538, 4), Width = 80 };
			this.chkSubFolders = new CheckBox() { Text = "Sub-folders", Location = new Point(628, 6), AutoSize = true };
			this.panel1 = new Panel() { Location = new Point(4, 4), Size = new Size(736, 34) };
			this.panel1.Controls.AddRange(new Control[] { this.label1, this.txtBrowse, this.btnBrowse, this.chkSubFolders });

			this.label2 = new Label() { Text = "Outlook data files", Location = new Point(8, 4), AutoSize = true };
			this.label11 = new Label() { Text = "Files found:", Location = new Point(560, 4), AutoSize = true };
			this.lblPSTCount = new Label() { Text = "0", Location = new Point(650, 4), AutoSize = true };
			this.userGrid = new DataGridView() { Location = new Point(8, 24), Size = new Size(720, 130), ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
			this.lblSearch = new Label() { Text = "Searching for Outlook data files...", Location = new Point(8, 160), AutoSize = true, Visible = false };
			this.searchProgress = new ProgressBar() { Location = new Point(260, 158), Size = new Size(200, 16), Style = ProgressBarStyle.Marquee, Visible = false };
			this.lblError = new Label() { Location = new Point(8, 178), Size = new Size(600, 16), ForeColor = Color.Red, Visible = false };
			this.linkLabel1 = new LinkLabel() { Text = "Details", Location = new Point(620, 178), AutoSize = true, Visible = false };
			this.panel2 = new Panel() { Location = new Point(4, 40), Size = new Size(736, 196) };
			this.panel2.Controls.AddRange(new Control[] { this.label2, this.label11, this.lblPSTCount, this.userGrid, this.lblSearch, this.searchProgress, this.lblError, this.linkLabel1 });

			// Options: the kinds of items, the type, the file names, the exclusions and the dates
			this.label3 = new Label() { Text = "Convert", Location = new Point(4, 4), AutoSize = true, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
			this.chkEmails = new CheckBox() { Text = "Emails", Location = new Point(8, 26), AutoSize = true, Checked = true };
			this.chkContacts = new CheckBox() { Text = "Contacts", Location = new Point(8, 48), AutoSize = true, Checked = true };
			this.chkCalendar = new CheckBox() { Text = "Calendar", Location = new Point(8, 70), AutoSize = true, Checked = true };
			this.chkTasks = new CheckBox() { Text = "Tasks", Location = new Point(8, 92), AutoSize = true, Checked = true };
			this.panel7 = new Panel() { Location = new Point(4, 4), Size = new Size(170, 120) };
			this.panel7.Controls.AddRange(new Control[] { this.label3, this.chkEmails, this.chkContacts, this.chkCalendar, this.chkTasks });

			this.label7 = new Label() { Text = "Save as", Location = new Point(4, 4), AutoSize = true, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
			this.rbMSG = new RadioButton() { Text = "MSG", Location = new Point(8, 26), AutoSize = true, Checked = true };
			this.rbEML = new RadioButton() { Text = "EML", Location = new Point(8, 48), AutoSize = true };
			this.rbVCF = new RadioButton() { Text = "VCF (contacts)", Location = new Point(8, 70), AutoSize = true };
			this.rbTXT = new RadioButton() { Text = "TXT", Location = new Point(8, 92), AutoSize = true };
			this.rbRTF = new RadioButton() { Text = "RTF", Location = new Point(8, 114), AutoSize = true };
			this.rbHTML = new RadioButton() { Text = "HTML", Location = new Point(8, 136), AutoSize = true };
			this.rbMHT = new RadioButton() { Text = "MHT", Location = new Point(8, 158), AutoSize = true };
			this.panel8 = new Panel() { Location = new Point(180, 4), Size = new Size(170, 186) };
			this.panel8.Controls.AddRange(new Control[] { this.label7, this.rbMSG, this.rbEML, this.rbVCF, this.rbTXT, this.rbRTF, this.rbHTML, this.rbMHT });

			this.label9 = new Label() { Text = "File names", Location = new Point(4, 4), AutoSize = true, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
			this.rbDefault = new RadioButton() { Text = "Default (subject)", Location = new Point(8, 26), AutoSize = true, Checked = true };
			this.rbSubjectDateSender = new RadioButton() { Text = "Date-Sender-Subject", Location = new Point(8, 48), AutoSize = true };
			this.panel11 = new Panel() { Location = new Point(356, 4), Size = new Size(376, 72) };
			this.panel11.Controls.AddRange(new Control[] { this.label9, this.rbDefault, this.rbSubjectDateSender });

			this.label4 = new Label() { Text = "Exclude", Location = new Point(4, 4), AutoSize = true, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
			this.chkExcludeSentItem = new CheckBox() { Text = "Sent items", Location = new Point(8, 26), AutoSize = true };
			this.chkExcludeDeletedItem = new CheckBox() { Text = "Deleted items", Location = new Point(140, 26), AutoSize = true };
			this.label5 = new Label() { Text = "Received from:", Location = new Point(8, 60), AutoSize = true };
			this.recvdFrom = new DateTimePicker() { Location = new Point(110, 56), Width = 110, Format = DateTimePickerFormat.Short };
			this.label6 = new Label() { Text = "to:", Location = new Point(228, 60), AutoSize = true };
			this.recvdTo = new DateTimePicker() { Location = new Point(256, 56), Width = 110, Format = DateTimePickerFormat.Short };
			this.panel9 = new Panel() { Location = new Point(356, 80), Size = new Size(376, 92) };
			this.panel9.Controls.AddRange(new Control[] { this.label4, this.chkExcludeSentItem, this.chkExcludeDeletedItem, this.label5, this.recvdFrom, this.label6, this.recvdTo });

			this.panel4 = new Panel() { Location = new Point(4, 240), Size = new Size(736, 194), BorderStyle = BorderStyle.FixedSingle };
			this.panel4.Controls.AddRange(new Control[] { this.panel7, this.panel8, this.panel11, this.panel9 });

			// Destination, progress, where the files went, and the buttons
			this.lblDestination = new Label() { Text = "Destination:", Location = new Point(8, 9), AutoSize = true };
			this.txtDestination = new TextBox() { Location = new Point(110, 6), Width = 420, ReadOnly = true };
			this.btnDestBrowse = new Button() { Text = "Browse...", Location = new Point(538, 4), Width = 80 };
			this.panel5 = new Panel() { Location = new Point(4, 438), Size = new Size(736, 34) };
			this.panel5.Controls.AddRange(new Control[] { this.lblDestination, this.txtDestination, this.btnDestBrowse });

			this.label8 = new Label() { Text = "Progress:", Location = new Point(8, 9), AutoSize = true };
			this.progressBar = new ProgressBar() { Location = new Point(110, 6), Size = new Size(508, 20), Visible = false };
			this.lblPercent = new Label() { Location = new Point(628, 9), AutoSize = true };
			this.panel6 = new Panel() { Location = new Point(4, 474), Size = new Size(736, 32) };
			this.panel6.Controls.AddRange(new Control[] { this.label8, this.progressBar, this.lblPercent });

			this.lblLocator = new Label() { Text = "Files saved in:", Location = new Point(8, 6), AutoSize = true, Visible = false };
			this.lblLocationPath = new Label() { Location = new Point(110, 6), Size = new Size(620, 16), Visible = false };
			this.panel3 = new Panel() { Location = new Point(4, 508), Size = new Size(736, 26) };
			this.panel3.Controls.AddRange(new Control[] { this.lblLocator, this.lblLocationPath });

			this.label10 = new Label() { Text = "Pick the source folder and the destination, then Initiate.", Location = new Point(8, 12), AutoSize = true };
			this.btnInitiate = new Button() { Text = "Initiate", Location = new Point(546, 6), Size = new Size(90, 28), Enabled = false };
			this.btnClose = new Button() { Text = "Close", Location = new Point(642, 6), Size = new Size(90, 28) };
			this.panel10 = new Panel() { Location = new Point(4, 536), Size = new Size(736, 40) };
			this.panel10.Controls.AddRange(new Control[] { this.label10, this.btnInitiate, this.btnClose });

			this.BodyPanel = new Panel() { Dock = DockStyle.Fill };
			this.BodyPanel.Controls.AddRange(new Control[] { this.panel1, this.panel2, this.panel4, this.panel5, this.panel6, this.panel3, this.panel10 });
			this.tableLayoutPanel1 = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1 };
			this.tableLayoutPanel1.Controls.Add(this.BodyPanel, 0, 0);

			// Workers and timers
			this.loadPST = new System.ComponentModel.BackgroundWorker();
			this.refreshTimer = new Timer(this.components) { Interval = 1000 };
			this.calculateTimer = new Timer(this.components);
			this.timerError = new Timer(this.components);

			// Handlers
			this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
			this.activateToolStripMenuItem.Click += new System.EventHandler(this.activateToolStripMenuItem_Click);
			this.dllRegisterToolStripMenuItem.Click += new System.EventHandler(this.dllRegisterToolStripMenuItem_Click);
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			this.helpContentsToolStripMenuItem.Click += new System.EventHandler(this.helpContentsToolStripMenuItem_Click);
			this.aboutUsToolStripMenuItem.Click += new System.EventHandler(this.aboutUsToolStripMenuItem_Click);
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			this.chkSubFolders.CheckedChanged += new System.EventHandler(this.chkSubFolders_CheckedChanged);
			this.chkSubFolders.CheckStateChanged += new System.EventHandler(this.chkSubFolders_CheckStateChanged);
			this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			this.rbDefault.CheckedChanged += new System.EventHandler(this.rbDefault_CheckedChanged);
			this.rbSubjectDateSender.CheckedChanged += new System.EventHandler(this.rbSubjectDateSender_CheckedChanged);
			this.chkExcludeSentItem.CheckedChanged += new System.EventHandler(this.chkExcludeSentItem_CheckedChanged_1);
			this.chkExcludeDeletedItem.CheckedChanged += new System.EventHandler(this.chkExcludeDeletedItem_CheckedChanged_1);
			this.btnDestBrowse.Click += new System.EventHandler(this.btnDestBrowse_Click_1);
			this.btnInitiate.Click += new System.EventHandler(this.btnInitiate_Click);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.loadPST.DoWork += new System.ComponentModel.DoWorkEventHandler(this.loadPST_DoWork);
			this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
			this.calculateTimer.Tick += new System.EventHandler(this.calculateTimer_Tick);
			this.timerError.Tick += new System.EventHandler(this.timerError_Tick);
			this.Load += new System.EventHandler(this.FrmMain_Load);
			this.FormClosing += new FormClosingEventHandler(this.FrmMain_FormClosing_1);

			// The window
			this.ClientSize = new Size(752, 608);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "QUARENOR Outlook Magic";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
