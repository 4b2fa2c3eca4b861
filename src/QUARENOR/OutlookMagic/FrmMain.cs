/*
 * Windows Forms window that finds PST files under a chosen folder and exports their items as
 * separate files through the Redemption library. The formats are MSG, EML, HTML, MHT, RTF, TXT,
 * vCard and vCalendar. A BackgroundWorker fills m_PSTFileTable with one row per PST.
 * btnInitiate_Click then runs convertPST, which hands each row to convertPSTToMSG on the thread
 * pool, or runs it inline when the form was built from the command line. Each PST is opened as
 * Unicode or, failing that, as ANSI, and its items are reached either by walking its folders or
 * through a search folder restricted by date and item kind. Converted items are written to a
 * temporary working folder before being passed on with a destination subfolder. Pool threads share
 * m_PSTFileTable, m_TotalItems and m_TotalDone under m_LockObject; three timers copy that state to
 * the grid, the progress bar and the error label, while a static ManualResetEvent carries
 * cancellation and m_Event tells convertPST when every queued PST has finished.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using System.IO;
using System.Threading;
using System.Data;
using System.Configuration;
using Redemption;
using PrinoVex.Gadgets;

namespace QUARENOR.OutlookMagic
{
	public partial class FrmMain : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Marker value stored in m_ErrorOccurred by loadPST_DoWork when a recursive file search
		/// throws; timerError_Tick compares the field against it to decide whether to show the
		/// error label.
		/// </summary>
		const int SEARCH_ERROR = 101;
		#region Private Variables
		/// <summary>
		/// Guards m_PSTFileTable, m_TotalItems and m_TotalDone, which the search worker, the pool
		/// threads converting PSTs and the UI timers all read or change.
		/// </summary>
		object m_LockObject = new object();						// For lock around ...
		/// <summary>
		/// Number of PSTs whose conversion has ended, whether it succeeded, failed or was
		/// cancelled; raised with Interlocked in convertPSTToMSG and compared with the table's row
		/// count by refreshTimer_Tick to detect that the run is over.
		/// </summary>
		int m_PSTDoneCount;										// For inc. of PST count
		/// <summary>
		/// One row per PST found, with the columns FileName, FilePath, Status and ItemCount in that
		/// order; the search and convertPST read and write the first two by position, so the column
		/// order must stay as it is.
		/// </summary>
		DataTable m_PSTFileTable;								// DataTable to bind the Counts and progress
        /// <summary>
        /// Logger for this form; XmlConfigurator.Configure in the constructors loads its settings
        /// from the application configuration.
        /// </summary>
        ILog m_LogFile = LogManager.GetLogger("Main Class");	// LogFile Creation.
		/// <summary>
		/// PSTs still running; convertPST sets it to the row count and each convertPSTToMSG
		/// decrements it, the call that brings it to zero setting m_Event.
		/// </summary>
		int m_EventIndexCnt;									// Internal variable to find threads are over
		/// <summary>
		/// Created by convertPST already signalled when there are no rows, so its final WaitOne
		/// cannot block on an empty list; otherwise the last finishing PST sets it.
		/// </summary>
		ManualResetEvent m_Event;								// For thread signaling
		/// <summary>
		/// Copy of chkExcludeDeletedItem; the item loops test the folder path for the text Deleted
		/// Items with a case-sensitive match.
		/// </summary>
		bool m_DeletedItems;									// Exclude Deleted Items?
		/// <summary>
		/// Copy of chkExcludeSentItem; the item loops compare the upper-cased folder name with SENT
		/// ITEMS.
		/// </summary>
		bool m_SentItems;										// Exclude Sent Items?
		/// <summary>
		/// Lower bound of the date window, copied from recvdFrom when the conversion starts so
		/// later picker changes do not reach threads that are already running.
		/// </summary>
		DateTime m_FromDate;									// FromDate For Restriction Condition
		/// <summary>
		/// Upper bound of the date window, copied from recvdTo at the start of a run; isDateFilter
		/// compares item times against it inclusively.
		/// </summary>
		DateTime m_ToDate;										// ToDate For Restriction Condition
		/// <summary>
		/// Root under which each PST gets its own working folder; it is the destination path in
		/// command-line mode and the Temp folder beside the executable once btnDestBrowse_Click has
		/// run.
		/// </summary>
		string m_TempPath;										// TempPath where QUARENOR Outlook Magic working directory
		/// <summary>
		/// Copy of chkSubFolders read by the background search, which runs on a worker thread and
		/// so reads this field instead of the control.
		/// </summary>
		bool m_SubFolders;										// Search sub-Folders for Outlook Data files
		/// <summary>
		/// True only in the command-line constructor; it suppresses the folder dialog in
		/// btnBrowse_Click and makes convertPST run each PST synchronously on the caller's thread.
		/// </summary>
		bool m_CommandLineInvoke;								// Check for CommandLine Invoked
		/// <summary>
		/// Set in the finally block of loadPST_DoWork once a search ends, whatever its outcome,
		/// including a failed recursive search.
		/// </summary>
		bool m_AllPSTFilesLoaded;		
		/// <summary>
		/// Result of Util.IsFullVersion; when false, the item loops stop after 15 converted items
		/// and the Unicode routes cap the expected totals to match.
		/// </summary>
		bool m_FullVersion;
		/// <summary>
		/// Expected number of items, the denominator of the progress bar; it grows as folders are
		/// opened and shrinks when excluded items are skipped.
		/// </summary>
		int m_TotalItems;
		/// <summary>
		/// Items converted so far across all PSTs; refreshTimer_Tick shows m_TotalDone divided by
		/// m_TotalItems as a percentage.
		/// </summary>
		int m_TotalDone;
		/// <summary>
		/// Naming scheme for output files, set by the two naming radio buttons; Date_Sender_Subject
		/// puts day, month, year and sender in front of the subject.
		/// </summary>
		FileConvention m_SaveFileConvention;
		/// <summary>
		/// Destination root passed to every MoveMSG call; a new timestamped folder below the chosen
		/// path in window mode, the raw argument in command-line mode.
		/// </summary>
		string m_DestinationPath;
		/*=== For Move Items ===*/
		clsWin32 m_clsWin32 = new clsWin32();
		/// <summary>
		/// Folder name created under Application.StartupPath by btnDestBrowse_Click as the working
		/// root.
		/// </summary>
		string m_appendFileName = "Temp"; 
		int m_count;
		/// <summary>
		/// -1 means no search error; loadPST_DoWork writes SEARCH_ERROR here and timerError_Tick
		/// polls it from the UI thread.
		/// </summary>
		int m_ErrorOccurred = -1;
		#endregion
		/// <summary>
		/// Static, so a cancel request is seen by every thread and every form instance; as a
		/// ManualResetEvent it stays signalled once set, and this class only ever sets it.
		/// </summary>
		static ManualResetEvent searchCancelEvt = new ManualResetEvent(false);

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel BodyPanel;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnInitiate;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox txtBrowse;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGridView userGrid;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Runs loadPST_DoWork off the UI thread; its completion handler is attached in
		/// btnBrowse_Click and chkSubFolders_CheckedChanged.
		/// </summary>
		private System.ComponentModel.BackgroundWorker loadPST;
		/// <summary>
		/// Started by btnInitiate_Click; each tick copies the table to the grid and moves the
		/// progress bar until every PST has ended, then disables itself.
		/// </summary>
		private System.Windows.Forms.Timer refreshTimer;
		/// <summary>
		/// Runs while the PST search is in progress so rows appear as they are found;
		/// loadPST_RunWorkerCompleted stops it.
		/// </summary>
		private System.Windows.Forms.Timer calculateTimer;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label lblPercent;
		private System.Windows.Forms.CheckBox chkSubFolders;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem actionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutUsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpContentsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem activateToolStripMenuItem;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.CheckBox chkTasks;
		private System.Windows.Forms.CheckBox chkCalendar;
		private System.Windows.Forms.CheckBox chkContacts;
		private System.Windows.Forms.CheckBox chkEmails;
		private System.Windows.Forms.RadioButton rbMHT;
		private System.Windows.Forms.RadioButton rbHTML;
		private System.Windows.Forms.RadioButton rbRTF;
		private System.Windows.Forms.RadioButton rbTXT;
		private System.Windows.Forms.RadioButton rbVCF;
		private System.Windows.Forms.RadioButton rbEML;
		private System.Windows.Forms.RadioButton rbMSG;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.CheckBox chkExcludeSentItem;
		private System.Windows.Forms.CheckBox chkExcludeDeletedItem;
		private System.Windows.Forms.DateTimePicker recvdTo;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.DateTimePicker recvdFrom;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnDestBrowse;
		private System.Windows.Forms.TextBox txtDestination;
		private System.Windows.Forms.Label lblDestination;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel11;
		private System.Windows.Forms.RadioButton rbSubjectDateSender;
		private System.Windows.Forms.RadioButton rbDefault;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dllRegisterToolStripMenuItem;
		private System.Windows.Forms.ProgressBar searchProgress;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label lblLocationPath;
		private System.Windows.Forms.Label lblLocator;
		private System.Windows.Forms.Label lblSearch;
		private System.Windows.Forms.Label lblPSTCount;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label lblError;
		private System.Windows.Forms.LinkLabel linkLabel1;
		/// <summary>
		/// Enabled with each search; it polls m_ErrorOccurred and disables itself after showing the
		/// search error message.
		/// </summary>
		private System.Windows.Forms.Timer timerError;

        #region Default Constructor and destructors
		/// <summary>
		/// Exposes m_AllPSTFilesLoaded without locking; it becomes true when loadPST_DoWork
		/// finishes, also after a failed search.
		/// </summary>
		public bool AllPSTFilesLoaded
		{
			get{return m_AllPSTFilesLoaded;}
			set{m_AllPSTFilesLoaded = value;}
		}
		/// <summary>
		/// Window constructor: the designer layout must exist before init, which sets control
		/// values and disables a menu item.
		/// </summary>
		public FrmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			init();
		}

		/// <summary>
		/// Runs for non-full versions only: after the purchase prompt the same page is opened
		/// whether the answer is Yes or No, Yes simply returning right after the launch. init
		/// attaches this handler; the command-line constructor does not.
		/// </summary>
		void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(!Util.IsFullVersion())
			{	
				if( Util.ShowAlert("QUARENOR", "QUARENOR Outlook Magic v3.1.0.0", "Thanks for evaluating QUARENOR Outlook Magic. If you are interested in " + Environment.NewLine + "buying the product then click Yes to buy the product." ,Choice.YESNO,IconType.INFORMATION)==DialogResult.Yes)
				{
					LaunchWebsite("http://www.quarenor.example/");
					return;
				}
				LaunchWebsite("http://www.quarenor.example/");			
			}
		}
		/// <summary>
		/// The window's set-up, as the command-line constructor does its own.
		/// </summary>
		private void init()
		{
			// Must follow InitializeComponent because it disables the Activate menu item when the
			// product is licensed.
			checkForFullVersion();
			registerRedemption();
			// The default window runs from 1 January 1990 to today's date at midnight;
			// btnInitiate_Click copies these picker values into m_FromDate and m_ToDate.
			recvdFrom.Value = new DateTime(1990, 1, 1);
			recvdTo.Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			// Seeds the flag fields from the designer's initial check states, since the
			// CheckedChanged handlers only fire on later changes.
			m_DeletedItems = chkExcludeDeletedItem.Checked;
			m_SentItems = chkExcludeSentItem.Checked;
			m_SubFolders = chkSubFolders.Checked;
			// Loads the log4net settings from the application configuration before anything is
			// logged.
			XmlConfigurator.Configure();
			this.FormClosing += new FormClosingEventHandler(FrmMain_FormClosing);
		}
		private void checkForFullVersion()
		{
			if(Util.IsFullVersion())
			{
				m_FullVersion=true;
				activateToolStripMenuItem.Enabled=false;
			}
			else
				m_FullVersion=false;
		}
		/*
		 * Command Line Version!
		 * */
		public FrmMain(string sourcePath,string destPath,string targetType)
		{
			//
			// Required for Windows Form Designer support
			//

			try 
			{
				// This constructor skips init, so registerRedemption is not called, the purchase
				// prompt on closing is not attached and m_SentItems keeps its default of false.
				InitializeComponent();
				checkForFullVersion();
				recvdFrom.Value = new DateTime(1990, 1, 1);
				recvdTo.Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
				
				m_DeletedItems = chkExcludeDeletedItem.Checked;
				XmlConfigurator.Configure();
				
				m_SubFolders = chkSubFolders.Checked;
				// The paths go into the text boxes because btnBrowse_Click and btnInitiate_Click
				// read them from there.
				txtBrowse.Text = sourcePath;
				// Must be set before btnBrowse_Click runs so that no folder dialog appears and the
				// given source path is searched as it is.
				m_CommandLineInvoke = true;
				txtDestination.Text = destPath;
				// The working root and the destination are the same path here, so each PST's
				// working folder is created directly below the target.
				m_TempPath = destPath;
				m_DestinationPath = destPath;
				// Starts the background PST search and returns at once, so the table may still be
				// filling when the constructor ends.
				btnBrowse_Click(this,null);

				// Case-insensitive match of the format argument: eml selects rbEML, MHTML selects
				// rbMHT, and any unknown value falls back to MSG.
				switch(targetType.ToUpper())
				{
					case "MSG":
						rbMSG.Checked = true;
						break;
					case "EML":
						rbEML.Checked = true;
						break;
					case "RTF":
						rbRTF.Checked = true;
						break;
					case "VCF":
						rbVCF.Checked = true;
						break;
					case "TXT":
						rbTXT.Checked = true;
						break;
					case "HTML":
						rbHTML.Checked = true;
						break;
					case "MHTML":
						rbMHT.Checked = true;
						break;
					default:
						rbMSG.Checked = true;
						break;
				}
			}
			catch(Exception ex)
			{
				// A failure here is only logged, leaving the form partly set up.
				m_LogFile.Error("FrmMain (FrmMain)-> " + ex.Message);		
			}
		}
		/// <summary>
		/// The regsvr32 menu item is shown only when the DllRegister app setting is exactly the
		/// lowercase text true; any other or missing value leaves it as designed.
		/// </summary>
		private void registerRedemption()
		{
			string dllRegisterSetting = ConfigurationManager.AppSettings["DllRegister"];			
			if(dllRegisterSetting=="true")
			{
				dllRegisterToolStripMenuItem.Visible=true;
				dllRegisterToolStripMenuItem.Enabled = true;
			}
		}

		/// <summary>
		/// Standard designer disposal: the components container is released only on explicit
		/// disposal, before the base form cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Control's Event Handler
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Close raises FormClosing, so any attached closing handlers run before the window
			// goes away.
			Close();
		}

        /// Desc     ::  Browse Button Event Handler for Input Source Path.
        /// Input Parameter     :: None
        /// Output Parameter    :: None
        /// Date Created        :: 12 Sep 2007
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Clears an earlier search error and hides its label before a new search starts.
                m_ErrorOccurred = -1;
                lblError.Visible = false;
                // Emptying the old rows keeps stale entries off the grid until the worker replaces
                // the table reference.
                if (m_PSTFileTable != null && m_PSTFileTable.Rows.Count > 0)
                {
                    m_PSTFileTable.Rows.Clear();
                }
                // Close stays disabled until a conversion finishes; refreshTimer_Tick re-enables
                // it.
                btnClose.Enabled = false;
                // In command-line mode txtBrowse already holds the source path, so no dialog is
                // shown.
                if (!m_CommandLineInvoke)
                {
                    FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

                    folderBrowser.ShowNewFolderButton = false;
                    folderBrowser.Description = "Select the Folder";

                    // Cancelling the dialog keeps the earlier path and starts no search.
                    if (folderBrowser.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                    txtBrowse.Text = folderBrowser.SelectedPath;
                }

                // The search indicator is shown only for recursive searches;
                // loadPST_RunWorkerCompleted hides it again.
                if (chkSubFolders.Checked)
                {
                    searchProgress.Visible = true;
                    searchProgress.Enabled = true;
                    lblSearch.Visible = true;
                }
				// calculateTimer mirrors the filling table into the grid during the search;
				// timerError watches for a failed recursive search.
				calculateTimer.Enabled = true;
				timerError.Enabled = true;
                // Removing before adding keeps exactly one subscription however often this runs;
                // removing a handler that is not attached does nothing.
                loadPST.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(loadPST_RunWorkerCompleted);
                loadPST.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadPST_RunWorkerCompleted);
                // The path is handed over as the worker argument so the background thread never
                // reads the text box. RunWorkerAsync throws while a previous search is still
                // running, and the catch below logs that.
                loadPST.RunWorkerAsync(txtBrowse.Text);

                // Initiate becomes available only when both a source and a destination are filled
                // in.
                if (!String.IsNullOrEmpty(txtDestination.Text) && !String.IsNullOrEmpty(txtBrowse.Text))
                {
                    btnInitiate.Enabled = true;
                }
                else
                {
                    btnInitiate.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (btnBrowse_Click)-> " + ex.Message);
            }
        }

        /// Input Parameter     :: None
        /// Output Parameter    :: None
        /// Date Created        :: 12 Sep 2007
        void loadPST_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Binds a copy so the grid never holds the live table that worker threads later
                // modify.
                userGrid.DataSource = m_PSTFileTable.Copy();
                if (chkSubFolders.Checked)
                {
                    searchProgress.Visible = false;
                    searchProgress.Enabled = false;
                    lblSearch.Visible = false;
                }
				// The search is over, so live mirroring stops and the final count is read from the
				// table.
				calculateTimer.Enabled = false;
                lblPSTCount.Text = m_PSTFileTable.Rows.Count.ToString();
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (loadPST_RunWorkerCompleted)-> " + ex.Message);
            }
        }

        /// Desc     ::  Load the PST files to be converted.
        /// Input Parameter     :: None
        /// Output Parameter    :: None
        /// Date Created        :: 12 Sep 2007
        private void loadPST_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The table is replaced under the lock so the timers never copy a half-built schema.
            lock (m_LockObject)
            {
                m_PSTFileTable = new DataTable();
                m_PSTFileTable.Columns.Add("FileName", typeof(string));
                m_PSTFileTable.Columns.Add("FilePath", typeof(string));
                m_PSTFileTable.Columns.Add("Status", typeof(string));
                m_PSTFileTable.Columns.Add("ItemCount", typeof(string));
            }

            // Source folder handed in through RunWorkerAsync.
            string basePath = e.Argument as string;
            string[] pstFiles = null;
            try
            {
                // Uses the cached m_SubFolders because this code runs on the worker thread.
                if (!m_SubFolders)
                {
                    pstFiles = Directory.GetFiles(basePath, "*.pst", SearchOption.TopDirectoryOnly);
                }
                else
                {
                    // A recursive search fails as a whole if any subfolder throws, for example one
                    // the user may not read; the flag makes timerError_Tick tell the user to
                    // narrow the search.
                    try
                    {
                        pstFiles = Directory.GetFiles(basePath, "*.pst", SearchOption.AllDirectories);
                    }
                    catch (Exception)
                    {
                        m_ErrorOccurred = SEARCH_ERROR;
                        // Returning here still runs the outer finally, so m_AllPSTFilesLoaded is
                        // set even after a failed search.
                        return;
                    }
                }

                DataRow tableRow;
                // Rows are added under the lock so calculateTimer copies either none or a
                // consistent set; D:\Mail\old.pst, for example, becomes FileName old and FilePath
                // D:\Mail\old.pst, with Status and ItemCount left empty.
                lock (m_LockObject)
                {
                    foreach (string pstFilePath in pstFiles)
                    {
                        tableRow = m_PSTFileTable.NewRow();
                        tableRow[0] = Path.GetFileNameWithoutExtension(pstFilePath);
                        tableRow[1] = pstFilePath;
                        m_PSTFileTable.Rows.Add(tableRow);
                    }
                }
            }
            catch (Exception ex)
            {

                // A failure of the top-level search, such as a missing folder, is logged with the
                // selected path and the table stays as built so far.
                m_LogFile.Error("Error in retrieving PST Files. " + ex.Message);
                m_LogFile.Error("Selected Path:" + basePath);
            }
            finally
            {
                m_AllPSTFilesLoaded = true;
            }
        }

        /// <summary>
        /// Initialize the conversion 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnInitiate_Click(object sender, System.EventArgs e)
        {
			
            try
            {
				// The date window is read once here; the threads started below use only these
				// copies.
				m_FromDate = recvdFrom.Value;
				m_ToDate = recvdTo.Value;					
                // Close is shown but disabled until refreshTimer_Tick sees that every PST has
                // ended.
                btnClose.Visible = true;
                btnClose.Enabled = false;
				btnInitiate.Enabled = false;
				// The destination controls are hidden so the output folder cannot change during a
				// run.
				lblDestination.Visible = false;
				txtDestination.Visible = false;
				btnDestBrowse.Visible = false;
				
				// In the demo the item loops stop after 15 converted items, as counted by each
				// loop's own counter.
				if( !m_FullVersion )
				{
					Util.ShowAlert("QUARENOR", "QUARENOR Outlook Magic v3.1.0.0", "Demo version will migrate 15 items from each folder.",Choice.OK,IconType.INFORMATION);
				}
				// In the window the work moves to a new thread, because convertPST blocks on
				// m_Event and must not do that on the UI thread.
				if (!m_CommandLineInvoke)
                {
					btnDestBrowse.Enabled = false;
					btnInitiate.Enabled = false;
					btnInitiate.Visible = false;
					progressBar.Visible = true;
					Thread newThread = new Thread(new ThreadStart(convertPST));
					newThread.Start();
                }
                else
                {
                    // From the command line the call blocks until every PST is done, since
                    // convertPST then converts each file inline.
                    Console.WriteLine("Conversion Starts");
                    convertPST();
                    Console.WriteLine("Conversion Ends");
                }
				// refreshTimer starts after the work is launched; in command-line mode convertPST
				// has already returned by this point.
				refreshTimer.Enabled = true;
				// All options are locked for the run because the conversion threads read these
				// controls directly while they work.
				rbEML.Enabled = false;
				rbHTML.Enabled = false;
				rbMHT.Enabled = false;
				rbMSG.Enabled = false;
				rbRTF.Enabled = false;
				rbTXT.Enabled = false;
				rbVCF.Enabled = false;
				chkCalendar.Enabled = false;
				chkContacts.Enabled = false;
				chkEmails.Enabled = false;
				chkExcludeDeletedItem.Enabled = false;
				chkExcludeSentItem.Enabled = false;
				chkTasks.Enabled = false;
				recvdFrom.Enabled = false;
				recvdTo.Enabled = false;
				btnBrowse.Enabled = false;
				// Re-enables Initiate when both paths are set; in window mode the button was
				// hidden above.
				if(txtDestination.Text != "" && txtBrowse.Text != "")
				{
					btnInitiate.Enabled = true;
					btnDestBrowse.Enabled = false;
				}

            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (btnInitiate_Click)-> " + ex.Message);
            }
        }

        /// Input Parameter     :: None
        /// Output Parameter    :: None
        void convertPST()
        {
            try
            {
                // Limits the process-wide thread pool to five worker and five completion-port
                // threads, which bounds how many PSTs convert at once.
                ThreadPool.SetMaxThreads(5, 5);
                m_Event = new ManualResetEvent(m_PSTFileTable.Rows.Count == 0);
                m_EventIndexCnt = m_PSTFileTable.Rows.Count;

                // Each row's FileName and FilePath become one job's ThreadData, so every pool
                // thread works on its own PST.
                foreach (DataRow oRow in m_PSTFileTable.Rows)
                {
                    try
                    {
                        // Cancellation stops queueing; PSTs already queued keep running and the
                        // final wait is skipped.
                        if (isJobCancelled())
                        {
                            return;
                        }
                        string pstName = oRow[0] as string;
                        string pstPath = oRow[1] as string;
                        ThreadData data = new ThreadData();
                        data.PSTFilePath = pstPath;
                        data.PSTName = pstName;
                        data.Count = 0;


                        if (!m_CommandLineInvoke)
                        {
                            // Queued jobs run in parallel up to the pool limit; convertPSTToMSG's
                            // finally block signals m_Event when the last one ends.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(convertPSTToMSG), data);
                        }
                        else
                        {
                            // Command-line runs convert each PST in turn on this thread and report
                            // it on the console.
                            convertPSTToMSG(data);
                            Console.WriteLine(pstName + " is done.");
                        }

                        Application.DoEvents();

                    }
                    catch (Exception ex)
                    {
                        m_LogFile.Error("FrmMain (convertPST)-> " +
                                            "Exception::" + ex.Message);
                    }
                }

                // Blocks until every queued PST has brought m_EventIndexCnt to zero, or returns at
                // once if there were no rows.
                m_Event.WaitOne();


            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (convertPST)-> " + ex.Message);
            }
        }
		/// <summary>
		/// Signals the shared cancel event; convertPST and the folder and item loops poll it and
		/// return early.
		/// </summary>
		public void CancelProcess(bool value)
		{
			searchCancelEvt.Set();
		}
		private bool isJobCancelled()
		{
			// A zero timeout polls the event without blocking; true means cancellation has been
			// requested.
			return searchCancelEvt.WaitOne(0,true);
		}
        /// <summary>
        /// Method for converting outlook items into message file, this is called by 
        /// the ThreadPool
        /// </summary>
        /// <param name="threadData"></param>
        void convertPSTToMSG(object threadData)
        {
            // Do not declare RDOSession at this point
            ThreadData tData = (ThreadData)threadData;
            // All job state comes from the ThreadData passed in, so concurrent calls do not share
            // path or name.
            string pstFilePath = tData.PSTFilePath;
            string pstName = tData.PSTName;
            bool isUnicode = false;
			
            try
            {
                // Shows In-Progress in the grid before the store is opened.
                updatePSTStatus(pstFilePath, "In-Progress");
                // Open the Outlook PST source file.

                Redemption.RDOSession rdoSession = new Redemption.RDOSession();
                Redemption.RDOPstStore rdoStore = null;
                // Opening as a Unicode PST is tried first; if that throws, the file is reopened in
                // the ANSI format and the ANSI folder walk is used below.
                try
                {
                    rdoStore = rdoSession.LogonPstStore(pstFilePath, Redemption.rdoMsgFileFormat.olMsgFileFormatUnicode, null, null, null);
                    isUnicode = true;
                }
                catch
                {
                    rdoStore = rdoSession.LogonPstStore(pstFilePath, Redemption.rdoMsgFileFormat.olMsgFileFormatAnsi, null, null, null);
                    isUnicode = false;
                }
                // Each PST gets a new working folder named after it plus a timestamp, and
                // getFolderName with true adds (1), (2) and so on if that name exists; archive at
                // 14:05:09 on 3 March under C:\App\Temp gives C:\App\Temp\archive_03_03_02_05_09,
                // hh being the 12-hour clock.
                string pstDirPath = getFolderName(m_TempPath + "\\" + pstName + DateTime.Now.ToString("_dd_MM_hh_mm_ss"), true);

                Directory.CreateDirectory(pstDirPath);
                if (isUnicode)
                {
                    // Filter set to true selects the date-restricted search folder route; any
                    // other value, missing included, selects the folder walk in
                    // convertForUnicodePSTEx.
                    string filterFlag = ConfigurationManager.AppSettings["Filter"];
                    if (filterFlag == "true")
                    {
                        convertForUnicodePST(pstFilePath, rdoSession, rdoStore, pstDirPath);
                    }
                    else
                    {
                        convertForUnicodePSTEx(pstFilePath, rdoSession, rdoStore, pstDirPath, pstName);
                    }

                }
                else
                {

                    // The ANSI counter starts at zero and is passed by reference through the whole
                    // folder walk of this PST.
                    int count = 0;
                    convertForANSIPST(rdoSession, rdoStore, (Redemption.RDOFolder2)rdoStore.IPMRootFolder, pstDirPath, pstFilePath, ref count);
                    // ANSI runs are marked Done here; the two Unicode routes write their own
                    // status.
                    updatePSTStatus(pstFilePath, "Done");
                }
                rdoSession.Logoff();
            }
            catch (Exception ex)
            {
                // The exception text is written first and then replaced by Error, so the grid ends
                // on Error.
                updatePSTStatus(pstFilePath, ex.Message);
                updatePSTStatus(pstFilePath, "Error");
            }
            finally
            {
                // Runs on success, failure or cancellation, so convertPST's wait ends once every
                // queued PST has returned.
                Interlocked.Increment(ref m_PSTDoneCount);
                if (Interlocked.Decrement(ref m_EventIndexCnt) == 0)
                    m_Event.Set();
            }
        }

		/// <summary>
		/// Unicode folder walk without a search restriction: the root folder's items first, then
		/// each top-level subfolder and everything below it through RecursiveFldrCall.
		/// </summary>
		private void convertForUnicodePSTEx(string pstFilePath, RDOSession rdoSession, RDOPstStore rdoStore, string tempDirPath,string pstName)
		{
			int totalCntDone = 0;
			try
			{
				int itemCount = 0;
				// The IPM root's own items are handled before its subfolders.
				int count = IteratingMailItem(rdoStore,rdoStore.IPMRootFolder, rdoSession, pstFilePath, tempDirPath,pstName);
				totalCntDone += count;

				// Redemption folder collections are indexed from 1, hence the loop from 1 up to
				// Count.
				for (int i = 1; i <= rdoStore.IPMRootFolder.Folders.Count; i++)
				{
					try
					{
						// Cancellation returns without writing Done for this PST.
						if (isJobCancelled())
						{
							return;
						}
						RDOFolder rfolder = rdoStore.IPMRootFolder.Folders[i];
						itemCount = RecursiveFldrCall(rdoStore,rfolder, pstFilePath, tempDirPath, rdoSession,pstName);
					}
					catch (Exception ex)
					{
						// A failing subfolder is logged and counted as zero so the remaining
						// subfolders are still processed.
						itemCount = 0;
						m_LogFile.Error("FrmMain (convertForUnicodePSTEx)-> " + ex.Message);
					}
					totalCntDone += itemCount;
				}
				// Done is written only when the loop ends without cancellation or an outer
				// exception.
				updatePSTStatus(pstFilePath, "Done");
			}
			catch (Exception ex)
			{
				m_LogFile.Error("FrmMain (convertForUnicodePSTEx)-> " + ex.Message);
			}
		}
		/// <summary>
		/// Adds a folder's item total to m_TotalItems and converts the folder only when the Filter
		/// setting is exactly false; any other value leaves the folder counted but not converted.
		/// Returns the number converted, or 0 after cancellation.
		/// </summary>
		private int IteratingMailItem(RDOPstStore p_SourceStore,RDOFolder rDOFolder, RDOSession rdoSession, string sourcepath, string tempDirPath,string pstName)
		{
			int itemCount = 0;
			try
			{
				// Empty folders add nothing to the total and are not converted.
				if (rDOFolder.Items.Count > 0)
				{
					lock (m_LockObject)
					{
						// A demo folder of 40 items adds 15 to the total, matching the per-folder
						// cap in convertEmailToMSG; a full version adds 40.
						if (!m_FullVersion && rDOFolder.Items.Count > 15)
						{
							m_TotalItems = m_TotalItems + 15;
						}
						else
						{
							m_TotalItems = m_TotalItems + rDOFolder.Items.Count;
						}
					}
					if (ConfigurationManager.AppSettings["Filter"] == "false")
					{
						itemCount = convertEmailToMSG(rdoSession, rDOFolder, tempDirPath, sourcepath,pstName);

					}
					if (isJobCancelled())
					{
						return 0;
					}
				}
			}
			catch (Exception ex)
			{
				m_LogFile.Error("FrmMain (IteratingMailItem)-> " + ex.Message);
			}
			return itemCount;
		}
		/// <summary>
		/// Converts every item of one folder into the flat working folder, then passes each file on
		/// with a destination subfolder; the return value is the number converted in this folder.
		/// </summary>
		private int convertEmailToMSG(RDOSession rdoSession, RDOFolder rDOFolder, string tempDirPath, string pstFilePath,string pstName)
		{
			int count = 0;
			bool isConvert;
			try
			{
				isConvert = false;
				foreach(RDOMail mailItem in rDOFolder.Items)
				{
					if (isJobCancelled())
					{
						return 0;
					}
					isConvert = false;
					// The demo cap counts converted items in this folder only, so every folder can
					// yield up to 15.
					if (!m_FullVersion && count >= 15)
					{
						break;
					}
					// The item's own folder gives the destination subfolder, so the output mirrors
					// the PST's folder tree.
					RDOFolder2 rdoFolder = (RDOFolder2)mailItem.Parent;
					string tempFolderPath = null;
					string tempFilePath = null;
					try
					{
						tempFolderPath = tempDirPath;
						// All items of the PST share the one working folder; getFolderName with
						// false only sanitises it and adds a trailing backslash.
						tempFolderPath = getFolderName(tempFolderPath, false);
						switch (mailItem.MessageClass)
						{
							// A distribution list becomes a folder named after the list, with one
							// vCard per member.
							case "IPM.DistList":
								// continue still runs the finally below; isConvert is false there,
								// so a skipped item leaves the counters untouched.
								if (!chkContacts.Checked) { continue; }
								Directory.CreateDirectory(tempFolderPath);
								RDODistListItem rdl = mailItem as RDODistListItem;
								if (rdl != null)
								{
									tempFolderPath = tempFolderPath + "\\" + getFolderSegment(rdl.DLName);
									Directory.CreateDirectory(tempFolderPath);
									foreach (RDOAddressEntry rAdrsEntry in rdl.Members)
									{
										tempFilePath = getFileName(tempFolderPath, rAdrsEntry.Name, count, ".vcf");
										// Members backed by a contact are saved as that contact;
										// for others a new contact item is added to the list's
										// folder, filled with the member's name and SMTP address
										// and saved as a card, any failure there being dropped
										// silently.
										RDOContactItem rCon = rAdrsEntry.GetContact();
										if (rCon != null)
										{
											rCon.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
											m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, pstName + "\\" + rdoFolder.FolderPath);
										}
										else
										{
											try
											{
												RDOContactItem newContact = (RDOContactItem)rdoFolder.Items.Add("IPM.Contact");
												newContact.FullName = rAdrsEntry.Name;
												newContact.Email1Address = rAdrsEntry.SMTPAddress;
												newContact.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
												// These generated cards go under the PST name, the
												// list's folder path and a subfolder named after the
												// list, each part sanitised.
												string dlDir = getFolderName(pstName + "\\" + rdoFolder.FolderPath + "\\" + getFolderSegment(rdl.DLName), false);
												m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, dlDir);
											}
											catch
											{
											}
										}
									}
									// The whole list counts as one converted item, however many
									// member cards were written.
									isConvert = true;
								}
								continue;
							// Contacts are named after their subject; the _N suffix from
							// getFileName keeps equal subjects apart.
							case "IPM.Contact":
								if (!chkContacts.Checked) { continue; }
								Directory.CreateDirectory(tempFolderPath);
								tempFilePath = getFileName(tempFolderPath, mailItem.Subject, count, ".vcf");
								mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
								isConvert = true;

								string dir = getFolderName(pstName + "\\" + rdoFolder.FolderPath,false);
								m_clsWin32.MoveMSG(tempFilePath,m_DestinationPath,dir);
								continue;
							// Appointments are skipped when the calendar box is clear or the vCard
							// format is chosen, and otherwise saved as .vcs files.
							case "IPM.Appointment":
								if (!chkCalendar.Checked || rbVCF.Checked) { continue; }
								Directory.CreateDirectory(tempFolderPath);
								tempFilePath = getFileName(tempFolderPath, mailItem.Subject, count, ".vcs");
								mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCal);
								isConvert = true;
								string dir1 = getFolderName(pstName + "\\" + rdoFolder.FolderPath,false);
								m_clsWin32.MoveMSG(tempFilePath,m_DestinationPath,dir1);
								continue;
						}
						// Every other message class, mail and tasks alike, is exported when either
						// box is checked; the format follows the radio buttons.
						if (chkEmails.Checked || chkTasks.Checked)
						{
							string fileName = null;
							// Only the exact value false keeps readable names; any other or
							// missing value names the files by EntryID.
							string entryFlag = ConfigurationManager.AppSettings["EntryID"];
							if (entryFlag == "false")
							{

								// Received 5 March 2021 from Ann with subject Report gives
								// 5-3-2021-Ann-Report; without a sender name the sender's address
								// takes its place.
								if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
								{
									fileName = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
									if (!string.IsNullOrEmpty(mailItem.SenderName))
									{
										fileName = fileName + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
									}
									else
									{
										fileName = fileName + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderEmailAddress + "-";
									}
									fileName += mailItem.Subject;
								}
								else
								{
									fileName = mailItem.Subject;
								}
							}
							else
							{
								fileName = mailItem.EntryID;
							}

							if (rbMSG.Checked)
							{
								Directory.CreateDirectory(tempFolderPath);
								tempFilePath = getFileName(tempFolderPath, fileName, count, ".msg");
								mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olMSG);
								// The file's modified time is set to the received time, so the
								// files sort on disk by mail date.
								File.SetLastWriteTime(tempFilePath, mailItem.ReceivedTime);
								isConvert = true;
								// MSG files go under the PST name plus the folder path; the other
								// formats below use the folder path alone.
								string dir = getFolderName(pstName + "\\" + rdoFolder.FolderPath,false);
								m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath,dir);
								
							}
							else if (rbEML.Checked)
							{
								Directory.CreateDirectory(tempFolderPath);
								tempFilePath = getFileName(tempFolderPath, fileName, count, ".eml");
								mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olRFC822);
								isConvert = true;
								string dir = getFolderName(rdoFolder.FolderPath, false);
								m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath,dir);
							}
							else if (rbHTML.Checked)
							{
								Directory.CreateDirectory(tempFolderPath);
								// Items with attachments take the saveAttachment route, which
								// writes the item and its files into a subfolder of the working
								// folder and makes no MoveMSG call.
								if (mailItem.Attachments.Count > 0)
								{
									saveAttachment(mailItem, tempFolderPath, ".html", Redemption.rdoSaveAsType.olHTML, true, ".html");
									isConvert = true;
								}
								else
								{
									tempFilePath = getFileName(tempFolderPath, fileName, count, ".html");
									mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olHTML);
									isConvert = true;
									string dir = getFolderName(rdoFolder.FolderPath, false);
									m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, dir);
								}
							}
							else if (rbMHT.Checked)
							{
								Directory.CreateDirectory(tempFolderPath);
								if (mailItem.Attachments.Count > 0)
								{
									saveAttachment(mailItem, tempFolderPath, ".mht", Redemption.rdoSaveAsType.olMHTML, true, ".mht");
									isConvert = true;
								}
								else
								{
									tempFilePath = getFileName(tempFolderPath, fileName, count, ".mht");
									mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olMHTML);
									isConvert = true;
									string dir = getFolderName(rdoFolder.FolderPath, false);
									m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, dir);
								}
							}
							else if (rbRTF.Checked)
							{
								Directory.CreateDirectory(tempFolderPath);
								if (mailItem.Attachments.Count > 0)
								{
									saveAttachment(mailItem, tempFolderPath, ".rtf", Redemption.rdoSaveAsType.olRTF, false, ".rtf");
									isConvert = true;
								}
								else
								{
									tempFilePath = getFileName(tempFolderPath, fileName, count, ".rtf");
									mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olRTF);
									isConvert = true;
									string dir = getFolderName(rdoFolder.FolderPath, false);
									m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, dir);
								}
							}
							else if (rbTXT.Checked)
							{
								Directory.CreateDirectory(tempFolderPath);
								if (mailItem.Attachments.Count > 0)
								{
									saveAttachment(mailItem, tempFolderPath, ".txt", Redemption.rdoSaveAsType.olTXT, false, ".txt");
									isConvert = true;
								}
								else
								{
									tempFilePath = getFileName(tempFolderPath, fileName, count, ".txt");
									mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olTXT);
									isConvert = true;
									string dir = getFolderName(rdoFolder.FolderPath, false);
									m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, dir);
								}
							}
						}
					}
					catch (Exception ex)
					{
						m_LogFile.Error("Exception @ convertEmailToMSG" + Environment.NewLine);
						m_LogFile.Error("Message:" + ex.Message + Environment.NewLine);
						m_LogFile.Error("FileName:" + tempFilePath);
					}
					finally
					{
						// Counters change under the lock because several PSTs convert at once;
						// count also supplies the next file's _N suffix.
						lock (m_LockObject)
						{
							if (isConvert)
							{
								count++;
								m_TotalDone++;
								// See updatePSTCount for how repeated calls change the grid
								// figure.
								updatePSTCount(pstFilePath, count);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_LogFile.Error("FrmMain (convertEmailToMSG)-> " + ex.Message);
			}
			return count;
		}
		/// <summary>
		/// Converts one folder, then recurses into each child; the value returned is this folder's
		/// own count, as the children's results are not added to it.
		/// </summary>
		private int RecursiveFldrCall(RDOPstStore SourceStore, RDOFolder rdoFolder, string pstFilePath, string pstDirPath, RDOSession rdoSession,string pstName)
		{
			int itemCount = 0;
			try
			{
				int totalCntDone = IteratingMailItem(SourceStore, rdoFolder, rdoSession, pstFilePath, pstDirPath,pstName);
				itemCount += totalCntDone;
				if (rdoFolder.Folders.Count > 0)
				{
					// 1-based like all Redemption folder collections.
					for (int j = 1; j <= rdoFolder.Folders.Count; j++)
					{
						RDOFolder rfolder = rdoFolder.Folders[j];
						RecursiveFldrCall(SourceStore, rfolder, pstFilePath, pstDirPath, rdoSession,pstName);						
						// Cancellation is checked after each child so a long subtree can be
						// abandoned part way.
						if (isJobCancelled())
						{
							return 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_LogFile.Error("FrmMain (RecursiveFldrCall)-> " + ex.Message);
			}
			return itemCount;
		}

        /// <summary>
        /// Convert the ANSI PST to MSG
        /// </summary>
        /// <param name="rdoSession"></param>
        /// <param name="rdoStore"></param>
        /// <param name="rdoRootFolder"></param>
        /// <param name="pstDirPath"></param>
        /// <param name="pstFilePath"></param>
        /// <param name="count"></param>
        private void convertForANSIPST(RDOSession rdoSession, RDOPstStore rdoStore, RDOFolder2 rdoRootFolder,
            string pstDirPath, string pstFilePath, ref int count)
        {
            try
            {
                // The folder a call starts from is skipped if its path contains DELETED ITEMS or
                // SENT ITEMS in any case, whatever the exclusion boxes say; its children below
                // follow the boxes.
                if (rdoRootFolder.Items.Count > 0 &&
                    (!rdoRootFolder.FolderPath.ToUpper().Contains("DELETED ITEMS"))
                    && (!rdoRootFolder.FolderPath.ToUpper().Contains("SENT ITEMS")))
                {
                    // ANSI totals count every item, without the demo cap applied on the Unicode
                    // routes.
                    lock (m_LockObject) { m_TotalItems += rdoRootFolder.Items.Count; }
                        // Create the TEMP Directory Folder
                        string tempFolderPath = pstDirPath + rdoRootFolder.FolderPath;
                        // The temporary subfolder is the working folder plus the folder's path,
                        // each segment sanitised by getFolderName.
                        tempFolderPath = getFolderName(tempFolderPath, false);
                        Directory.CreateDirectory(tempFolderPath);

                        // If Emails
                        convertEmailToMSGForANSI(rdoSession, rdoRootFolder, pstDirPath, pstFilePath, ref count);
                }

                // Each child is processed here and each grandchild becomes the starting folder of
                // a recursive call, so every folder is handled once.
                foreach (RDOFolder2 rdoFolder in rdoRootFolder.Folders)
                {
                    if (rdoFolder.Items.Count > 0)
                    {
                        // Skipping the Items Folder
                        // Second part of condition to override the existing method
                        if ((chkExcludeDeletedItem.Checked && rdoFolder.FolderPath.ToUpper().Contains("DELETED ITEMS"))
                                || (chkExcludeSentItem.Checked && rdoFolder.FolderPath.ToUpper().Contains("SENT ITEMS")))
                        {
                            continue;
                        }

                        lock (m_LockObject) { m_TotalItems += rdoFolder.Items.Count; }

                        // The following snippet is to create the Directory.
                        string tempFolderPath = pstDirPath + rdoFolder.FolderPath;
                        tempFolderPath = getFolderName(tempFolderPath, false);
                        Directory.CreateDirectory(tempFolderPath);
                            convertEmailToMSGForANSI(rdoSession, rdoFolder, pstDirPath, pstFilePath, ref count);
                    }
                    // Grandchildren are still walked when the child is empty, but an excluded
                    // child skips its whole subtree through the continue above.
                    foreach (RDOFolder2 folder in rdoFolder.Folders)
                    {
                        convertForANSIPST(rdoSession, rdoStore, folder, pstDirPath, pstFilePath, ref count);
                    }
                }
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (convertForANSIPST)-> " + ex.Message);
            }
        }
        /// <summary>
        /// Convert the PST to MSG for Unicode
        /// </summary>
        /// <param name="pstFilePath"></param>
        /// <param name="rdoSession"></param>
        /// <param name="rdoStore"></param>
        /// <param name="pstDirPath"></param>
        private void convertForUnicodePST(string pstFilePath, RDOSession rdoSession, RDOPstStore rdoStore, string pstDirPath)
        {
            try
            {
                // Removes search folders left by earlier runs, found by the marker text in their
                // name; a folder that fails to delete is ignored.
                RDOFolder rdoSearchRoot = rdoStore.SearchRootFolder;
                foreach (RDOFolder rootFolder in rdoSearchRoot.Folders)
                {
                    try
                    {
                        if (rootFolder.Name.Contains("QUARENOR"))
                        {
                            rootFolder.Delete();
                        }
                    }
                    catch
                    {
                    }
                }
                // A fresh search folder is created and scoped to the store's whole IPM tree.
                RDOSearchFolder rdoSearchFolder = rdoSearchRoot.Folders.AddSearchFolder("QUARENOR Outlook Magic v3.1.0.0", null);
                rdoSearchFolder.SearchContainers.Add(rdoStore.IPMRootFolder);

                string fromDate = null;
                string toDate = null;
                // Builds yyyy-MM-dd strings by hand with zero padding: 1 January 1990 gives
                // 1990-01-01 and 15 November 2021 gives 2021-11-15.
                if (m_FromDate.Month < 10)
                {
                    fromDate = m_FromDate.Year + "-0" + m_FromDate.Month;
                }
                else
                {
                    fromDate = m_FromDate.Year + "-" + m_FromDate.Month;
                }
                if (m_FromDate.Day < 10)
                {
                    fromDate = fromDate + "-0" + m_FromDate.Day;
                }
                else
                {
                    fromDate = fromDate + "-" + m_FromDate.Day;
                }
                if (m_ToDate.Month < 10)
                {
                    toDate = m_ToDate.Year + "-0" + m_ToDate.Month;
                }
                else
                {
                    toDate = m_ToDate.Year + "-" + m_ToDate.Month;
                }

                if (m_ToDate.Day < 10)
                {
                    toDate = toDate + "-0" + m_ToDate.Day;
                }
                else
                {
                    toDate = toDate + "-" + m_ToDate.Day;
                }
                // The restriction is built piece by piece: the first checked kind starts it and
                // each later one is ORed on. The app settings are pasted in verbatim, so they must
                // already be quoted SQL values or lists.
                string restrictCondn = null;
                // In-case of Messages
                if (chkEmails.Checked)
                {
                    // Mail matches on ReceivedTime over whole days of the window, or on
                    // CreationTime when there is no ReceivedTime; calendar, contact and
                    // distribution-list classes are left out.
                    restrictCondn = "((ReceivedTime >= '" + fromDate + " 00:00:00' AND ReceivedTime <='" + toDate + " 23:59:59') " +
                                      "AND  (MessageClass IN (" + ConfigurationManager.AppSettings["MailMessageClass"] + ")) " +
                                      "AND (MessageClass <> " + ConfigurationManager.AppSettings["CalendarMessageClass"] + ") " +
                                       "AND (MessageClass <> " + ConfigurationManager.AppSettings["ContactMessageClass"] + ") " +
                                       "AND (MessageClass <> 'IPM.DistList'))" +
                                        "OR (([ReceivedTime] IS NULL)AND([CreationTime] >= '" + fromDate + " 00:00:00' AND [CreationTime] <='" + toDate + " 23:59:59') " +
                                      "AND  (MessageClass IN (" + ConfigurationManager.AppSettings["MailMessageClass"] + ")) " +
                                      "AND (MessageClass <> " + ConfigurationManager.AppSettings["CalendarMessageClass"] + ") " +
                                       "AND (MessageClass <> " + ConfigurationManager.AppSettings["ContactMessageClass"] + ") " +
                                       "AND (MessageClass <> 'IPM.DistList'))";

                }
                // In-case of Contacts
                if (String.IsNullOrEmpty(restrictCondn) && chkContacts.Checked)
                {
                    // Contacts match on CreationTime; as written AND binds first, so the term
                    // reads date and contact class, or distribution list.
                    restrictCondn = "((CreationTime >= '" + fromDate + " 00:00:00' AND CreationTime <='" + toDate + " 23:59:59') " +
                                "AND  (MessageClass LIKE " + ConfigurationManager.AppSettings["ContactMessageClass"] + ") " +
                                 " OR (MessageClass LIKE 'IPM.DistList'))";
                }
                else if (!String.IsNullOrEmpty(restrictCondn) && chkContacts.Checked)
                {
                    restrictCondn += "OR ((CreationTime >= '" + fromDate + " 00:00:00' AND CreationTime <='" + toDate + " 23:59:59') " +
                                      "AND  (MessageClass LIKE " + ConfigurationManager.AppSettings["ContactMessageClass"] + ") " +
                                      "OR (MessageClass LIKE 'IPM.DistList'))";
                }

                // In-case of Calendar
                if (String.IsNullOrEmpty(restrictCondn) && chkCalendar.Checked)
                {
                    // Appointments match on their Start time within the window.
                    restrictCondn = "(([Start] >= '" + fromDate + " 00:00:00' AND [Start] <='" + toDate + " 23:59:59') " +
                                      "AND  MessageClass LIKE " + ConfigurationManager.AppSettings["CalendarMessageClass"] + ") " +
                                       " ";
                }
                else if (!String.IsNullOrEmpty(restrictCondn) && chkCalendar.Checked)
                {
                    restrictCondn += "OR (([Start] >= '" + fromDate + " 00:00:00' AND [Start] <='" + toDate + " 23:59:59') " +
                                      "AND  MessageClass LIKE " + ConfigurationManager.AppSettings["CalendarMessageClass"] + ") " +
                                       " ";
                }
                // In-Case of Tasks
                if (String.IsNullOrEmpty(restrictCondn) && chkTasks.Checked)
                {
                    // Tasks match on StartDate, or on CreationTime when StartDate is empty.
                    restrictCondn = "(([StartDate] >= '" + fromDate + " 00:00:00' AND [StartDate] <='" + toDate + " 23:59:59') " +
                                      "AND  MessageClass IN (" + ConfigurationManager.AppSettings["TaskMessageClass"] + ")) " +
                                       " ";

                    restrictCondn += " OR (([StartDate] IS NULL)AND([CreationTime] >= '" + fromDate + " 00:00:00' AND [CreationTime] <='" + toDate + " 23:59:59') " +
                                      "AND  MessageClass IN (" + ConfigurationManager.AppSettings["TaskMessageClass"] + ")) " +
                                       " ";
                }
                else if (!String.IsNullOrEmpty(restrictCondn) && chkTasks.Checked)
                {
                    restrictCondn += " OR (([StartDate] >= '" + fromDate + " 00:00:00' AND [StartDate] <='" + toDate + " 23:59:59') " +
                                      "AND  MessageClass IN (" + ConfigurationManager.AppSettings["TaskMessageClass"] + ")) " +
                                       " ";

                    restrictCondn += " OR (([StartDate] IS NULL)AND([CreationTime] >= '" + fromDate + " 00:00:00' AND [CreationTime] <='" + toDate + " 23:59:59') " +
                                      "AND  MessageClass IN (" + ConfigurationManager.AppSettings["TaskMessageClass"] + ")) " +
                                       " ";
                }
                rdoSearchFolder.SearchCriteria.AsSQL = restrictCondn;
                // Recursive, so the folders below the scoped IPM root are searched too.
                rdoSearchFolder.IsRecursiveSearch = true;
                rdoSearchFolder.IsForegroundSearch = true;
                rdoSearchFolder.Start();
                Application.DoEvents();
                // Polls every half second until the store has finished building the search folder,
                // so ItemIteration sees the full result.
                while (rdoSearchFolder.IsRebuild)
                {
                    Thread.Sleep(500);
                }
                ItemIteration(ref rdoSearchFolder, ref rdoSession, pstDirPath, pstFilePath);
                // Log Off the Session
                rdoSession.Logoff();
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (convertForUnicodePST)-> " + ex.Message);
            }
        }

        /// <summary>
        /// ItemIteration
        /// </summary>
        /// <param name="rdoSearchFolder"></param>
        /// <param name="rdoSession"></param>
        /// <param name="pstDirPath"></param>
        /// <param name="pstFilePath"></param>
        private void ItemIteration(ref RDOSearchFolder rdoSearchFolder, ref RDOSession rdoSession,
              string pstDirPath, string pstFilePath)
        {
            try
            {
                // In the demo the total is capped at 15, matching the cap in the search-folder
                // loop.
                if (rdoSearchFolder.Items.Count > 0)
                {
                    lock (m_LockObject)
                    {
						if(!m_FullVersion && rdoSearchFolder.Items.Count > 15)
						{
							m_TotalItems += 15;
						}
						else
						{
							m_TotalItems += rdoSearchFolder.Items.Count;
						}
                    }
                    convertEmailToMSG(rdoSession, rdoSearchFolder, pstDirPath, pstFilePath);
                    updatePSTCount(pstFilePath, m_count);
                }
                else
                {
                    updatePSTCount(pstFilePath, rdoSearchFolder.Items.Count);
                }
                // This route marks the PST Done even when the search found nothing.
                updatePSTStatus(pstFilePath, "Done");
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (ItemIteration)-> " + ex.Message);
            }
        }

        /// <summary>
        /// Convert Email to MSG in ANSI Format
        /// </summary>
        /// <param name="rdoSession"></param>
        /// <param name="rdoFolder"></param>
        /// <param name="pstDirPath"></param>
        /// <param name="pstFilePath"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private int convertEmailToMSGForANSI(RDOSession rdoSession, RDOFolder2 rdoFolder, string pstDirPath,
              string pstFilePath, ref int count)
        {
            bool isConvert = true;

            // The counter arrives by reference and is shared by every folder of this PST, so in
            // the demo the 15-item cap covers the whole file: once it is reached, each later
            // folder stops at its first item.
            foreach (RDOMail mailItem in rdoFolder.Items)
            {
                isConvert = false;
				if(!m_FullVersion && count >= 15)
				{
					break;
				}

                // Excluded items are taken off the expected total so the bar can still reach its
                // end; the deleted check is a case-sensitive path match, the sent check a
                // case-insensitive name match.
                if (m_DeletedItems && rdoFolder.FolderPath.Contains("Deleted Items"))
                {
                    lock (m_LockObject) { m_TotalItems--; }
                    continue;
                }
                else if (m_SentItems && rdoFolder.Name.ToUpper() == "SENT ITEMS")
                {
                    lock (m_LockObject) { m_TotalItems--; }
                    continue;
                }
                else if (isDateFilter(mailItem))
                {
                    string tempFolderPath = null;
                    string tempFilePath = null;
                    try
                    {
                        // Create the TEMP Directory Folder
                        tempFolderPath = pstDirPath + rdoFolder.FolderPath;
                        // Unlike the Unicode routes, temp files here go into a copy of the folder
                        // tree below the working folder.
                        tempFolderPath = getFolderName(tempFolderPath, false);
                        Directory.CreateDirectory(tempFolderPath);

                        switch (mailItem.MessageClass)
                        {
                            case "IPM.DistList":
                                // Lists are expanded only when contacts are wanted and the vCard
                                // format is chosen; members without a contact are left out.
                                if (chkContacts.Checked && rbVCF.Checked)
                                {
                                Directory.CreateDirectory(tempFolderPath);
                                RDODistListItem rdl = mailItem as RDODistListItem;
                                if (rdl != null)
                                {
                                    tempFolderPath = tempFolderPath + "\\" + getFolderSegment(rdl.DLName);
                                    Directory.CreateDirectory(tempFolderPath);
                                    foreach (RDOAddressEntry rAdrsEntry in rdl.Members)
                                    {
                                        tempFilePath = getFileName(tempFolderPath, rAdrsEntry.Name, count, ".vcf");
                                        RDOContactItem rCon = rAdrsEntry.GetContact();
                                        if (rCon != null)
                                        {
                                            rCon.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
                                            m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                        }
                                    }
                                    isConvert = true;
                                }
                                }
                                break;
                            case "IPM.Contact":
                                if (chkContacts.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    tempFilePath = getFileName(tempFolderPath, mailItem.Subject, count, ".vcf");
                                    mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
                                    isConvert = true;
                                    m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                }
                                break;
                            case "IPM.Appointment":
                                if (chkCalendar.Checked && !rbVCF.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    tempFilePath = getFileName(tempFolderPath, mailItem.Subject, count, ".vcs");
                                    mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCal);
                                    isConvert = true;
                                    m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                }
                                break;
                            default:
                                // Mail and tasks: this route has no EntryID naming and no
                                // sender-address fallback, unlike the Unicode routes.
                                if (chkEmails.Checked || chkTasks.Checked)
                                {
                                    string fileName = null;
                                    if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
                                    {
                                        fileName = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                                        fileName = fileName + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                                        fileName += mailItem.Subject;
                                    }
                                    else
                                    {
                                        fileName = mailItem.Subject;
                                    }

                                    if (rbMSG.Checked)
                                    {
                                        Directory.CreateDirectory(tempFolderPath);
                                        tempFilePath = getFileName(tempFolderPath, fileName, count, ".msg");
                                        mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olMSG);
                                        isConvert = true;
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }
                                    else if (rbEML.Checked)
                                    {
                                        Directory.CreateDirectory(tempFolderPath);
                                        tempFilePath = getFileName(tempFolderPath, fileName, count, ".eml");
                                        mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olRFC822);
                                        isConvert = true;
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }
                                    else if (rbHTML.Checked)
                                    {
                                        Directory.CreateDirectory(tempFolderPath);
                                        if (mailItem.Attachments.Count > 0)
                                        {
                                            saveAttachment(mailItem, tempFolderPath, ".html", Redemption.rdoSaveAsType.olHTML, true, ".html");
                                            isConvert = true;
                                        }
                                        else
                                        {
                                            string fileSubject = null;
                                            if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
                                            {
                                                fileSubject = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                                                fileSubject = fileSubject + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                                                fileSubject = fileSubject + mailItem.Subject;
                                            }
                                            else
                                            {
                                                fileSubject = mailItem.Subject;
                                            }
                                            tempFilePath = getFileName(tempFolderPath, fileSubject, count, ".html");
                                            mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olHTML);
                                            isConvert = true;
                                            m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                        }
                                    }
                                    else if (rbMHT.Checked)
                                    {
                                        Directory.CreateDirectory(tempFolderPath);
                                        if (mailItem.Attachments.Count > 0)
                                        {
                                            saveAttachment(mailItem, tempFolderPath, ".mht", Redemption.rdoSaveAsType.olMHTML, true, ".mht");
                                            isConvert = true;
                                        }
                                        else
                                        {
                                            string fileSubject = null;
                                            if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
                                            {
                                                fileSubject = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                                                fileSubject = fileSubject + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                                                fileSubject = fileSubject + mailItem.Subject;
                                            }
                                            else
                                            {
                                                fileSubject = mailItem.Subject;
                                            }
                                            tempFilePath = getFileName(tempFolderPath, fileSubject, count, ".mht");
                                            mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olMHTML);
                                            isConvert = true;
                                            m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                        }
                                    }
                                    else if (rbRTF.Checked)
                                    {
                                        Directory.CreateDirectory(tempFolderPath);
                                        if (mailItem.Attachments.Count > 0)
                                        {
                                            saveAttachment(mailItem, tempFolderPath, ".rtf", Redemption.rdoSaveAsType.olRTF, false, ".rtf");
                                            isConvert = true;
                                        }
                                        else
                                        {
                                            string fileSubject = null;
                                            if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
                                            {
                                                fileSubject = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                                                fileSubject = fileSubject + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                                                fileSubject = fileSubject + mailItem.Subject;
                                            }
                                            else
                                            {
                                                fileSubject = mailItem.Subject;
                                            }
                                            tempFilePath = getFileName(tempFolderPath, fileSubject, count, ".rtf");
                                            mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olRTF);
                                            isConvert = true;
                                            m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                        }
                                    }
                                    else if (rbTXT.Checked)
                                    {
                                        Directory.CreateDirectory(tempFolderPath);
                                        if (mailItem.Attachments.Count > 0)
                                        {
                                            saveAttachment(mailItem, tempFolderPath, ".txt", Redemption.rdoSaveAsType.olTXT, false, ".txt");
                                            isConvert = true;
                                        }
                                        else
                                        {
                                            string fileSubject = null;
                                            if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
                                            {
                                                fileSubject = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                                                fileSubject = fileSubject + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                                                fileSubject = fileSubject + mailItem.Subject;
                                            }
                                            else
                                            {
                                                fileSubject = mailItem.Subject;
                                            }
                                            tempFilePath = getFileName(tempFolderPath, fileSubject, count, ".txt");
                                            mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olTXT);
                                            isConvert = true;
                                            m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_LogFile.Error("Exception @ convertEmailToMSG" + Environment.NewLine);
                        m_LogFile.Error("Message:" + ex.Message + Environment.NewLine);
                        m_LogFile.Error("FileName:" + tempFilePath);
                    }
                    finally
                    {
                        lock (m_LockObject)
                        {
                            if (isConvert)
                            {
                                count = count + 1;
                                m_TotalDone++;
                                updatePSTCount(pstFilePath, count);
                            }
                        }
                    }
                }
            }
            // A last update after the loop; see updatePSTCount for how repeated calls change the
            // cell.
            lock (m_LockObject)
            {
                updatePSTCount(pstFilePath, count);
            }
            return count;
        }

        /// <summary>
        /// To validate the incoming emails
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        private bool isDateFilter(RDOMail mailItem)
        {
            // Appointments, contacts and lists are dated by CreationTime, everything else by
            // ReceivedTime; both bounds are inclusive and compared with the time of day.
            switch (mailItem.MessageClass)
            {
                case "IPM.Appointment":
                case "IPM.Contact":
                case "IPM.DistList":
                    if ((mailItem.CreationTime >= m_FromDate) && (mailItem.CreationTime <= m_ToDate))
                    {
                        return true;
                    }
                    return false;
            }

            if ((mailItem.ReceivedTime >= m_FromDate) && (mailItem.ReceivedTime <= m_ToDate))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// User to Convert the Source Folder Emails into destination MSG Items with 
        /// restriction condition.
        /// </summary>
        /// <param name="rdoSession"></param>
        /// <param name="rdoSearchFolder"></param>
        /// <param name="pstDirPath"></param>
        /// <param name="pstFilePath"></param>
        /// <returns></returns>
        private int convertEmailToMSG(RDOSession rdoSession, RDOSearchFolder rdoSearchFolder, string pstDirPath, string pstFilePath)
        {
            // count covers the whole search result of one PST, so on this route the demo cap is 15
            // items per PST.
            int count = 0;
            bool isConvert = false;
            foreach (RDOMail mailItem in rdoSearchFolder.Items)
            {
                isConvert = false;
				if(!m_FullVersion && count >= 15)
				{
					break;
				}

                // A search folder holds hits from many folders; the parent gives the real folder
                // for exclusions and for the destination subfolder.
                RDOFolder2 rdoFolder = (RDOFolder2)mailItem.Parent;

                // Exclusions are applied here because the search restriction does not cover them,
                // and each skip lowers the expected total.
                if (m_DeletedItems && rdoFolder.FolderPath.Contains("Deleted Items"))
                {
                    lock (m_LockObject) { m_TotalItems--; }
                    continue;
                }
                else if (m_SentItems && rdoFolder.Name.ToUpper() == "SENT ITEMS")
                {
                    lock (m_LockObject) { m_TotalItems--; }
                    continue;
                }

                string tempFolderPath = null;
                string tempFilePath = null;
                try
                {
                    // Every hit is written into the one flat working folder; names stay apart
                    // through the _N suffix.
                    tempFolderPath = pstDirPath;
                    tempFolderPath = getFolderName(tempFolderPath, false);
                    switch (mailItem.MessageClass)
                    {
                        case "IPM.DistList":
                            // Unlike the ANSI loop, lists are expanded whenever contacts are
                            // wanted, whatever the format.
                            if (chkContacts.Checked)
                            {
                            Directory.CreateDirectory(tempFolderPath);
                            RDODistListItem rdl = mailItem as RDODistListItem;
                            if (rdl != null)
                            {
                                tempFolderPath = tempFolderPath + "\\" + getFolderSegment(rdl.DLName);
                                Directory.CreateDirectory(tempFolderPath);
                                foreach (RDOAddressEntry rAdrsEntry in rdl.Members)
                                {
                                    tempFilePath = getFileName(tempFolderPath, rAdrsEntry.Name, count, ".vcf");
                                    RDOContactItem rCon = rAdrsEntry.GetContact();
                                    if (rCon != null)
                                    {
                                        rCon.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }
                                }
                                isConvert = true;
                            }
                            }
                            break;
                        case "IPM.Contact":
                            if (chkContacts.Checked)
                            {
                                Directory.CreateDirectory(tempFolderPath);
                                tempFilePath = getFileName(tempFolderPath, mailItem.Subject, count, ".vcf");
                                mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCard);
                                isConvert = true;
                                m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                            }
                            break;
                        case "IPM.Appointment":
                            if (chkCalendar.Checked && !rbVCF.Checked)
                            {
                                Directory.CreateDirectory(tempFolderPath);
                                tempFilePath = getFileName(tempFolderPath, mailItem.Subject, count, ".vcs");
                                mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olVCal);
                                isConvert = true;
                                m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                            }
                            break;
                        default:
                            if (chkEmails.Checked || chkTasks.Checked)
                            {
                                string fileName = null;
                                // Same naming rule as the folder-walk version: exactly false gives
                                // readable names, anything else the EntryID.
                                string entryFlag = ConfigurationManager.AppSettings["EntryID"];
                                if (entryFlag == "false")
                                {

                                    if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
                                    {
                                        fileName = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                                        if (!string.IsNullOrEmpty(mailItem.SenderName))
                                        {
                                            fileName = fileName + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                                        }
                                        else
                                        {
                                            fileName = fileName + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderEmailAddress + "-";
                                        }
                                        fileName += mailItem.Subject;
                                    }
                                    else
                                    {
                                        fileName = mailItem.Subject;
                                    }
                                }
                                else
                                {
                                    fileName = mailItem.EntryID;
                                }

                                if (rbMSG.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    tempFilePath = getFileName(tempFolderPath, fileName, count, ".msg");
                                    mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olMSG);
                                    File.SetLastWriteTime(tempFilePath, mailItem.ReceivedTime);
                                    isConvert = true;
                                    // Every format on this route goes under the parent folder's
                                    // path, without the PST name.
                                    m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                }
                                else if (rbEML.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    tempFilePath = getFileName(tempFolderPath, fileName, count, ".eml");
                                    mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olRFC822);
                                    isConvert = true;
                                    m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                }
                                else if (rbHTML.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    if (mailItem.Attachments.Count > 0)
                                    {
                                        saveAttachment(mailItem, tempFolderPath, ".html", Redemption.rdoSaveAsType.olHTML, true, ".html");
                                        isConvert = true;
                                    }
                                    else
                                    {
                                        tempFilePath = getFileName(tempFolderPath, fileName, count, ".html");
                                        mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olHTML);
                                        isConvert = true;
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }
                                }
                                else if (rbMHT.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    if (mailItem.Attachments.Count > 0)
                                    {
                                        saveAttachment(mailItem, tempFolderPath, ".mht", Redemption.rdoSaveAsType.olMHTML, true, ".mht");
                                        isConvert = true;
                                    }
                                    else
                                    {
                                        tempFilePath = getFileName(tempFolderPath, fileName, count, ".mht");
                                        mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olMHTML);
                                        isConvert = true;
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }
                                }
                                else if (rbRTF.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    if (mailItem.Attachments.Count > 0)
                                    {
                                        saveAttachment(mailItem, tempFolderPath, ".rtf", Redemption.rdoSaveAsType.olRTF, false, ".rtf");
                                        isConvert = true;
                                    }
                                    else
                                    {
                                        tempFilePath = getFileName(tempFolderPath, fileName, count, ".rtf");
                                        mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olRTF);
                                        isConvert = true;
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }

                                }
                                else if (rbTXT.Checked)
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                    if (mailItem.Attachments.Count > 0)
                                    {
                                        saveAttachment(mailItem, tempFolderPath, ".txt", Redemption.rdoSaveAsType.olTXT, false, ".txt");
                                        isConvert = true;
                                    }
                                    else
                                    {
                                        tempFilePath = getFileName(tempFolderPath, fileName, count, ".txt");
                                        mailItem.SaveAs(tempFilePath, Redemption.rdoSaveAsType.olTXT);
                                        isConvert = true;
                                        m_clsWin32.MoveMSG(tempFilePath, m_DestinationPath, rdoFolder.FolderPath);
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    m_LogFile.Error("Exception @ convertEmailToMSG" + Environment.NewLine);
                    m_LogFile.Error("Message:" + ex.Message + Environment.NewLine);
                    m_LogFile.Error("FileName:" + tempFilePath);
                }
                finally
                {
                    // Counted under the lock as in the other loops, since several PSTs may convert
                    // at once.
                    lock (m_LockObject)
                    {
                        if (isConvert)
                        {
                            count++;
                            m_TotalDone++;
                            updatePSTCount(pstFilePath, count);
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Writes an item with attachments into a folder of its own named after the subject,
        /// holding each attachment plus the item saved in the chosen format with a list of those
        /// attachments appended. Nothing here is handed to MoveMSG.
        /// </summary>
        private void saveAttachment(RDOMail mailItem, string destPath, string extension, rdoSaveAsType messageType, bool isEmbed, string extn)
        {
            string tempFilePath = null;
            string attachmentFile = null;
            // count -1 means no _N suffix, and the empty extension leaves a bare path that becomes
            // a directory; only files are checked for clashes, so items with the same subject
            // share this folder.
            string fileName = getFileName(destPath, mailItem.Subject, -1, "");
            Directory.CreateDirectory(fileName);
            if (isEmbed)
            {
                // HTML formats get an underlined heading and one file link per attachment; the
                // text formats get a plain heading and one path line per attachment.
                mailItem.HTMLBody = mailItem.HTMLBody + Environment.NewLine + Environment.NewLine + "<u>Attachments</u><BR/>";
            }
            else
            {
                mailItem.Body = mailItem.Body + Environment.NewLine + Environment.NewLine + "Attachments";
            }
            foreach (RDOAttachment attachment in mailItem.Attachments)
            {
                // Each attachment keeps its own name and extension, with (1), (2) and so on added
                // when that file exists; a second report.pdf becomes report(1).pdf.
                attachmentFile = getFileName(fileName, Path.GetFileNameWithoutExtension(attachment.FileName), -1, Path.GetExtension(attachment.FileName));
                try
                {
                    // A failed save is logged with its stack trace and the link or path line is
                    // still added.
                    attachment.SaveAsFile(attachmentFile);
                }
                catch (Exception ex)
                {
                    m_LogFile.Error(ex.StackTrace);
                }

                if (isEmbed)
                {
                    mailItem.HTMLBody = mailItem.HTMLBody + "<BR/><a href='file://" + attachmentFile + "'>" + Path.GetFileNameWithoutExtension(attachment.FileName) + Path.GetExtension(attachment.FileName) + "</a>";
                }
                else
                {
                    mailItem.Body = mailItem.Body + Environment.NewLine + fileName + "\\" + attachment.FileName;
                }

            }
            // The item file uses the same date-sender-subject rule as the main loops and is placed
            // inside the subject folder.
            if (m_SaveFileConvention == FileConvention.Date_Sender_Subject)
            {
                string fileSubject = (mailItem.ReceivedTime.Day.ToString()) + "-" + (mailItem.ReceivedTime.Month.ToString());
                fileSubject = fileSubject + "-" + mailItem.ReceivedTime.Year.ToString() + "-" + mailItem.SenderName + "-";
                fileSubject = fileSubject + mailItem.Subject;
                tempFilePath = getFileName(fileName, fileSubject, -1, extension);
                mailItem.SaveAs(tempFilePath, messageType);
            }
            else
            {
                tempFilePath = getFileName(fileName, mailItem.Subject, -1, extension);
                mailItem.SaveAs(tempFilePath, messageType);
            }
        }
        /// <summary>
        /// Turns a name into a single folder name below its parent folder
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string getFolderSegment(string name)
        {
            // Null or empty names are returned unchanged.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            // Every character not allowed in a file name, backslash included, becomes an
            // underscore, so the result cannot add further folder levels.
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            // A name of only dots and spaces would resolve to the current or parent folder, so its
            // dots become underscores: .. gives __.
            if (name.Trim().Trim('.').Length == 0)
            {
                name = name.Replace('.', '_');
            }
            return name;
        }

        /// <summary>
        /// Get the Folder Name
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="folderCreate"></param>
        /// <returns></returns>
        private string getFolderName(string destPath, bool folderCreate)
        {
            try
            {
                // The first segment, usually the drive, is kept as it is; invalid characters in
                // every later segment become underscores, as do the encoded sequences %25, %2F and
                // %5C.
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                //First we split the file to validate it's name
                if (string.IsNullOrEmpty(destPath))
                {
                    // An empty path becomes the relative name Empty_Subject.
                    destPath = "Empty_Subject";
                }

                // C:\Out\Inbox:Old splits into C:, Out and Inbox:Old; the colon in the last part
                // becomes an underscore, giving C:\Out\Inbox_Old.
                string[] fileName = destPath.Split(new char[] { '\\' });
                destPath = fileName[0] + "\\";
                // Validate for Sub Folder
                string str;
                for (int i = 1; i < fileName.Length; i++)
                {
                    str = fileName[i];
                    foreach (char c in invalidFileNameChars)
                    {
                        str = str.Replace(c, '_');
                    }
                    if (str.Contains("%25"))
                    {
                        str = str.Replace("%25", "_");
                    }
                    if (str.Contains("%2F"))
                    {
                        str = str.Replace("%2F", "_");
                    }
                    if (str.Contains("%5C"))
                    {
                        str = str.Replace("%5C", "_");
                    }
                    destPath = destPath + str + "\\";
                }
                // Drops the trailing backslash added by the loop.
                destPath = destPath.Substring(0, (destPath.Length - 1));
                string fullName = destPath;
                string temp = fullName;
                // Paths longer than 255 characters are cut to their first 244.
                if (fullName.Length > 255)
                {
                    fullName = fullName.Substring(0, 244);
                }

                // With folderCreate, the first name that is not an existing directory is returned
                // without a trailing backslash: C:\Temp\a, then C:\Temp\a(1), C:\Temp\a(2) and so
                // on.
                if (folderCreate)
                {
                    int attempt = 1;
                    while (true)
                    {
                        if (fullName.Length > 255)
                        {
                            fullName = fullName.Substring(0, 244);
                        }
                        if (!Directory.Exists(fullName))
                        {
                            return fullName;
                        }
                        fullName = temp + "(" + attempt++ + ")";
                    }
                }
                // Without folderCreate the result ends in a backslash, ready to be extended with a
                // name.
                return fullName + "\\";
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (getFolderName)-> " + ex.Message);
            }
            // Null is returned only after a logged exception.
            return null;
        }

        /// <summary>
        /// GetFileName
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="fileName"></param>
        /// <param name="count"></param>
        /// <param name="extn"></param>
        /// <returns></returns>
        private string getFileName(string destPath, string fileName, int count, string extn)
        {
            try
            {
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                //First we split the file to validate it's name
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = "Empty_Subject";
                }

                foreach (char c in invalidFileNameChars)
                {
                    fileName = fileName.Replace(c, '_');
                }
                // Folder plus name is cut to 244 characters when longer than 255, before any
                // suffix is added.
                string fullName = destPath + "\\" + fileName;
                string temp = fullName;
                if (temp.Length > 255)
                {
                    temp = temp.Substring(0, 244);
                    fullName = temp;
                }
                // A non-negative count adds _N: D:\T, Re: plan, 3 and .msg give D:\T\Re_
                // plan_3.msg.
                if (count >= 0)
                {
                    fullName = fullName + "_" + count;
                }

                // On a clash the _N suffix is dropped and (1), (2) and so on are tried, so the
                // next candidate above is D:\T\Re_ plan(1).msg.
                int attempt = 1;
                do
                {
                    if (!File.Exists(fullName + extn))
                    {
                        return fullName + extn;
                    }
                    fullName = temp + "(" + attempt++ + ")";
                } while (attempt <= 255);

                // After 255 clashes the file goes to an Error folder under m_TempPath with the
                // sanitised name and no suffix.
                Directory.CreateDirectory(m_TempPath + "\\Error");
                return m_TempPath + "\\Error\\" + fileName + extn;
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (getFileName)-> " + ex.Message);
            }
            return null;
        }
        #endregion

        #region Refreshing the controls
        private void updatePSTStatus(string pstFilePath, string status)
        {
            // Takes m_LockObject itself; Monitor locks are re-entrant, so a caller may already
            // hold it.
            lock (m_LockObject)
            {
                try
                {
                    // The path is quoted for the DataTable filter by doubling single quotes, so
                    // D:\it's.pst is looked up as 'D:\it''s.pst'; only the first matching row is
                    // updated.
                    DataRow[] aRow = m_PSTFileTable.Select("FilePath='" + (pstFilePath ?? "").Replace("'", "''") + "'");
                    if (aRow.Length > 0)
                    {
                        aRow[0]["Status"] = status;
                        // AcceptChanges commits the edit in the table before the timers copy it.
                        m_PSTFileTable.AcceptChanges();
                    }
                }
                catch (Exception ex)
                {
                    m_LogFile.Error("FrmMain (updatePSTStatus)-> " + ex.Message);
                }
            }
        }



        /// <summary>
        /// Takes no lock itself; the item loops call it while holding m_LockObject.
        /// </summary>
        private void updatePSTCount(string pstFilePath, int count)
        {
            try
            {
                DataRow[] aRow = m_PSTFileTable.Select("FilePath='" + (pstFilePath ?? "").Replace("'", "''") + "'");
                if (aRow.Length > 0)
                {
					// A new row's ItemCount is DBNull, whose text is empty, so the first call
					// stores count; once the cell has text each call adds one and count is
					// ignored, so calls with 1, 2 and 3 store 1, 2 and 3.
					if (aRow[0]["ItemCount"] != null && aRow[0]["ItemCount"] != "")
					{
						if (aRow[0]["ItemCount"].ToString() != "")
						{
							int cnt = Convert.ToInt32(aRow[0]["ItemCount"]) + 1;
							aRow[0]["ItemCount"] = cnt.ToString();
						}
						else
						{
							aRow[0]["ItemCount"] = count.ToString();
						}
					}
                    m_PSTFileTable.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (updatePSTCount)-> " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Refresh the User Interface for Every 1 Second.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // The grid gets a copy made under the lock, so binding never races with the worker
            // threads.
            lock (m_LockObject) { userGrid.DataSource = m_PSTFileTable.Copy(); }
            // 30 done of 120 expected gives 25 percent.
            float progVal = (((float)m_TotalDone) / m_TotalItems) * 100;
            int i = (int)progVal;
            // Only values from 0 to 99 are written while PSTs remain; the end of the run is
            // decided by the PST count, not by the percentage.
            if (i >= 0 && i < 100 && m_PSTDoneCount < m_PSTFileTable.Rows.Count)
            {
                progressBar.Value = i;
            }
            else if (m_PSTDoneCount == m_PSTFileTable.Rows.Count)
            {
                progressBar.Visible = false;
                progressBar.Value = 100;
                refreshTimer.Enabled = false;
                btnInitiate.Visible = false;
                btnClose.Visible = true;
                btnClose.Enabled = true;
                progressBar.Visible = false;
                lblLocator.Enabled = true;
                lblLocator.Visible = true;
                lblLocationPath.Enabled = true;
                lblLocationPath.Visible = true;
                lblLocationPath.Text = m_DestinationPath;
            }
            lblPercent.Text = progressBar.Value.ToString() + "%";
            Application.DoEvents();
        }
   
        /// <summary>
        /// Open the Website for Buy and Support.
        /// </summary>
        /// <param name="websitePage"></param>
        private void LaunchWebsite(string websitePage)
        {
            // Opens the page in iexplore.exe through the shell, with the system error dialog
            // parented to this window; a failure to start is only logged.
            ProcessStartInfo ps = new ProcessStartInfo("iexplore.exe", websitePage);
            ps.UseShellExecute = true;
			ps.ErrorDialog = true;
			ps.ErrorDialogParentHandle = this.Handle;
            try
            {
                Process.Start(ps);
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (LaunchWebsite)-> " + ex.Message);
            }
        }

        /// <summary>
        /// Change the Demo Version into Registered Version
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // The title shows the full or the demo name according to the licence.
            if (Util.IsFullVersion())
            {
                this.Text = "QUARENOR Outlook Magic v3.1.0.0";
            }
            else
            {
                this.Text = "QUARENOR Outlook Magic Demo v3.1";
            }
        }

        private void chkExcludeDeletedItem_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the field read by the conversion threads in step with the box.
            m_DeletedItems = chkExcludeDeletedItem.Checked;
        }

        private void chkExcludeSentItem_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the field read by the conversion threads in step with the box.
            m_SentItems = chkExcludeSentItem.Checked;
        }

        private void btnDestBrowse_Click(object sender, EventArgs e)
        {
            // Close is disabled here and re-enabled only when a conversion completes.
            btnClose.Enabled = false;
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            // Description of the Folder Browser
            folderBrowser.ShowNewFolderButton = true;
            folderBrowser.Description = "Select the destination";

            if (folderBrowser.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            txtDestination.Text = folderBrowser.SelectedPath;
            txtDestination.ReadOnly = true;

            // The working root sits beside the executable; output goes to a new timestamped folder
            // below the chosen one, so picking D:\Out at 14:05:09 on 3 March 2021 gives a name
            // ending in __03_03_2021_02_05_09, hh being the 12-hour clock.
            m_TempPath = Application.StartupPath + "\\" + m_appendFileName;
            m_DestinationPath = txtDestination.Text + "\\QUARENOR_Outlook_Magic_" + DateTime.Now.ToString("_dd_MM_yyyy_hh_mm_ss");
            // Created at once so it exists before any file is moved there.
            Directory.CreateDirectory(m_DestinationPath);

            if (txtDestination.Text != "" && txtBrowse.Text != "")
            {
                btnInitiate.Enabled = true;
            }
            else
            {
                btnInitiate.Enabled = false;
            }
        }

        private void chkSubFolders_CheckedChanged(object sender, EventArgs e)
        {
            // Re-runs the search only if an earlier one found PSTs; after an empty result a new
            // Browse is needed.
            m_SubFolders = chkSubFolders.Checked;
            if (m_PSTFileTable != null && m_PSTFileTable.Rows.Count > 0)
            {
                loadPST.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(loadPST_RunWorkerCompleted);
                loadPST.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadPST_RunWorkerCompleted);
                loadPST.RunWorkerAsync(txtBrowse.Text);
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reuses the Browse button's logic, dialog included.
            btnBrowse_Click(sender, e);
        }

        private void aboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Util.ShowAboutUs("QUARENOR", "QUARENOR Outlook Magic v3.1.0.0", "v3.1.0.0", "http://www.quarenor.example/");
        }

        private void activateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Util.ActivateProduct("QUARENOR", "QUARENOR Outlook Magic v3.1.0.0");
        }

        private void helpContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The help file is expected next to the executable.
            string helpFile = Application.StartupPath + "\\help.chm";
            Help.ShowHelp(this, helpFile);
        }

        private void chkExcludeDeletedItem_CheckedChanged_1(object sender, EventArgs e)
        {
            // Forwards to the handler above so both wirings update the same field.
            chkExcludeDeletedItem_CheckedChanged(sender, e);
        }

        private void chkExcludeSentItem_CheckedChanged_1(object sender, EventArgs e)
        {
            // Forwards to the handler above so both wirings update the same field.
            chkExcludeSentItem_CheckedChanged(sender, e);
        }

        private void btnDestBrowse_Click_1(object sender, EventArgs e)
        {
            // Forwards to the destination browse handler above.
            btnDestBrowse_Click(sender, e);
        }

        private void rbSubjectDateSender_CheckedChanged(object sender, EventArgs e)
        {
            // Sets the convention on every CheckedChanged, which fires both when this button is
            // checked and when it is unchecked.
            m_SaveFileConvention = FileConvention.Date_Sender_Subject;
        }

        private void rbDefault_CheckedChanged(object sender, EventArgs e)
        {
            // Sets the default convention on every CheckedChanged of this button, checked or
            // unchecked.
            m_SaveFileConvention = FileConvention.Default;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// Desc     :: On the evnt of the menu item DLLRegister clicked this function get executed
        /// Input Parameter     :: None
        /// Output Parameter    :: None
        private void dllRegisterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reports success only when regsvr32 exits with code 0.
            string answer = loadDLL() ? "The Pre-Requisite components are installed." : "The Pre-Requisite components could not be installed.";
            Util.ShowAlert("QUARENOR", "QUARENOR Outlook Magic v3.1.0.0", answer, Choice.OK, IconType.INFORMATION);		
        }

        /// Desc     :: Loads the DLL to Register it
        /// Input Parameter     :: None
        /// Output Parameter    :: Whether regsvr32 registered it
        private bool loadDLL()
        {
            try
            {
                // Runs regsvr32 silently (/s) on Redemption.dll next to the executable, quoting
                // the path so spaces survive, and waits for it to exit.
                string dllPath = Path.Combine(Application.StartupPath, "Redemption.dll");
                string param = "/s " + "\"" + dllPath + "\"";
				// The path is logged at error level, so it appears even when only errors are
				// recorded.
				m_LogFile.Error("dllpath :=" + dllPath);
				System.Diagnostics.Process _proc = new System.Diagnostics.Process();
				_proc.StartInfo.FileName = "regsvr32.exe";
				_proc.StartInfo.Arguments =   param   ;
				_proc.StartInfo.UseShellExecute = false;
				_proc.StartInfo.CreateNoWindow   =   true;
				_proc.StartInfo.RedirectStandardOutput = true;
				_proc.Start();
				_proc.WaitForExit();
				bool registered = _proc.ExitCode == 0;
				_proc.Close();
				return registered;
            }
            catch (Exception ex)
            {
                m_LogFile.Error("FrmMain (loadDLL)-> " + ex.Message);
            }
            return false;
        }

        private void FrmMain_FormClosing_1(object sender, FormClosingEventArgs e)
        {
            // Answering No cancels the close; otherwise the shared cancel event is set so running
            // conversions stop at their next check.
            if (Util.ShowAlert("QUARENOR", "QUARENOR Outlook Magic v3.1.0.0", "Are you sure, you would like to close QUARENOR Outlook Magic v3.1.0.0?", Choice.YESNO, IconType.INFORMATION) == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }
            CancelProcess(true);
        }

        private void chkSubFolders_CheckStateChanged(object sender, EventArgs e)
        {
            // The search indicator shows only when a source path is set and recursive search is
            // on.
            if (!string.IsNullOrEmpty(txtBrowse.Text) && chkSubFolders.Checked)
            {
                searchProgress.Visible = true;
                searchProgress.Enabled = true;
                lblSearch.Visible = true;
            }
            else
            {
                searchProgress.Visible = false;
                searchProgress.Enabled = false;
                lblSearch.Visible = false;
            }
        }
		private void calculateTimer_Tick(object sender, EventArgs e)
		{
			lock (m_LockObject)
			{
				// The table is null until the first search starts, so early ticks do nothing.
				if (m_PSTFileTable == null) { return; }
				// A copy is bound for the same reason as in refreshTimer_Tick, and the count label
				// follows the rows found so far.
				userGrid.DataSource = m_PSTFileTable.Copy();
				lblPSTCount.Text = m_PSTFileTable.Rows.Count.ToString();
			}
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Shows the narrow-your-search advice and then hides the link; the dialog's answer is
			// not used.
			Util.ShowAlert("QUARENOR","QUARENOR Outlook Magic v3.1.0.0","While searching error occurred. Please narrow down your search.QUARENOR Outlook Magic v3.1.0.0?",Choice.YESNO,IconType.INFORMATION);
			linkLabel1.Visible = false;
			linkLabel1.Enabled = false;
		}

		private void timerError_Tick(object sender, EventArgs e)
		{
			// Polls the flag written by the search worker; after showing the message once it stops
			// itself until the next search enables it again.
			if(m_ErrorOccurred == SEARCH_ERROR)
			{
				lblError.Text = "Search within the selected path has resulted in error.Please narrow down your search.";
				lblError.Visible = true;
				lblError.Enabled = true;
				timerError.Enabled = false;
			}		
		}
    }
}
