/*
 * Drives the main window as a user would, through its buttons and menu items, found by their
 * private field names. A Dialogs instance answers each modal dialog those clicks open, and records
 * what was said. xUnit builds the class anew for every test, so each test gets a freshly shown
 * window, and Dispose closes it. Programs the window launches are checked through log files under
 * the temp folder, read by LogOf. Only the text added to a log during the test is compared.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrinoVex.Gadgets;
using QUARENOR.OutlookMagic;
using Xunit;

namespace OutlookMagic.Tests
{
    /// <summary>The window's jobs, through its menu, as the program shows it.</summary>
    public class WindowTests : IDisposable
    {
        readonly FrmMain m_Window = new FrmMain();

        public WindowTests()
        {
            m_Window.Show();
            // Lets the window's show and load messages run before any test step.
            Application.DoEvents();
        }

        public void Dispose()
        {
            m_Window.Dispose();
        }

        void Click(string menuItem, Dialogs dialogs)
        {
            // A dialog opened by the handler runs its own message loop inside PerformClick, and
            // the Dialogs timer still ticks there to answer it. Disposing afterwards stops any
            // further answers.
            Dialogs.Field<ToolStripMenuItem>(m_Window, menuItem).PerformClick();
            Application.DoEvents();
            dialogs.Dispose();
        }

        /// <summary>Clicks the button, then picks the folder in the folder browser that it opens.</summary>
        void Pick(string button, string folder)
        {
            using (new Dialogs(form =>
            {
                // The answered form's private owner field holds the folder browser, and its
                // SelectedPath is set before OK is clicked.
                Dialogs.Field<FolderBrowserDialog>(form, "owner").SelectedPath = folder;
                return "OK";
            }))
            {
                Dialogs.Field<Button>(m_Window, button).PerformClick();
            }
            // A pick can start the loadPST worker; waiting until it is idle lets the grid be
            // filled before the next step. If the worker never started, the loop exits at once.
            while (Dialogs.Field<System.ComponentModel.BackgroundWorker>(m_Window, "loadPST").IsBusy)
            {
                Application.DoEvents();
            }
        }

        static string LogOf(string stub)
        {
            // Logs live under TMPDIR, or /tmp without it. A missing log reads as "", so Substring
            // of an earlier length still works.
            string log = Path.Combine(Environment.GetEnvironmentVariable("TMPDIR") ?? "/tmp", stub + ".log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        [Fact]
        public void StartsAsTheDemo()
        {
            // The window opens with the demo title, and Initiate stays disabled until both folders
            // are picked.
            Assert.Equal("QUARENOR Outlook Magic Demo v3.1", m_Window.Text);
            Assert.False(Dialogs.Field<Button>(m_Window, "btnInitiate").Enabled);
        }

        [Fact]
        public void SourceAfterDestinationEnablesInitiateAndTheRunEndsWithCloseEnabled()
        {
            string source = ConversionTests.Source("enron.pst", "enron.pst"), destination = ConversionTests.Destination();
            // The destination is picked first, then the source.
            Pick("btnDestBrowse", destination);
            Pick("btnBrowse", source);
            Assert.True(Dialogs.Field<Button>(m_Window, "btnInitiate").Enabled);

            // E-mails saved as vCards: nothing is converted, yet the run ends.
            Dialogs.Field<RadioButton>(m_Window, "rbVCF").Checked = true;
            Button close = Dialogs.Field<Button>(m_Window, "btnClose");
            // A one-minute deadline for the run. The loop also stops once Close is enabled, and
            // the assertion below tells the two apart.
            DateTime end = DateTime.Now.AddMinutes(1);
            using (new Dialogs(form => "OK"))
            {
                Dialogs.Field<Button>(m_Window, "btnInitiate").PerformClick();
                while (!close.Enabled && DateTime.Now < end)
                {
                    Application.DoEvents();
                }
            }

            Assert.True(close.Enabled);
            Assert.Equal("Done", Dialogs.Field<System.Data.DataTable>(m_Window, "m_PSTFileTable").Rows[0]["Status"]);
            // The location label must show a path inside the chosen destination.
            Assert.StartsWith(destination, Dialogs.Field<Label>(m_Window, "lblLocationPath").Text);
        }

        [Fact]
        public void AboutShowsTheProductVersionAndWebsite()
        {
            string[] labels = null;
            // The labels are read inside the answer, while the About dialog is still shown.
            Dialogs dialogs = new Dialogs(form =>
            {
                QUARENOR_AboutUs about = (QUARENOR_AboutUs)form;
                labels = new[] { about.ProductName.Text, about.ProductVersion.Text, about.ProductWebsite.Text };
                return "OK";
            });
            Click("aboutUsToolStripMenuItem", dialogs);

            Assert.Equal(new[] { "QUARENOR Outlook Magic v3.1.0.0", "v3.1.0.0", "http://www.quarenor.example/" }, labels);
        }

        [Theory]
        [InlineData("ABCD-1234-EFGH", "The licence server refused the key")]
        [InlineData("  ", "Please enter the licence key.")]
        public void ActivateRefusesTheKey(string key, string answer)
        {
            Dialogs dialogs = new Dialogs(form =>
            {
                // Every text box in the prompt gets the key: a fake one, or blanks only.
                foreach (TextBox keyBox in form.Controls.OfType<TextBox>())
                {
                    keyBox.Text = key;
                }
                return "OK";
            });
            Click("activateToolStripMenuItem", dialogs);

            // Two dialogs: the key prompt, then the answer to it.
            Assert.Equal(2, dialogs.Said.Count);
            Assert.Contains(answer, dialogs.Said[1]);
            // After a refused key, the program still reports the demo.
            Assert.False(Util.IsFullVersion());
        }

        [Fact]
        public void CloseAsksAndNoKeepsTheWindow()
        {
            // The browser log's length before closing, so only the text added afterwards is
            // checked.
            string browserLog = LogOf("iexplore");
            Dialogs dialogs = new Dialogs(form => "No");
            m_Window.Close();
            Application.DoEvents();
            dialogs.Dispose();

            // Answering No to the close question shows the thanks message and leaves the window
            // shown.
            Assert.Contains("Are you sure, you would like to close", dialogs.Said[0]);
            Assert.Contains("Thanks for evaluating", dialogs.Said[1]);
            Assert.False(m_Window.IsDisposed);
            Assert.True(m_Window.Visible);
            Assert.Contains("http://www.quarenor.example/", LogOf("iexplore").Substring(browserLog.Length));
        }

        [Fact]
        public void DllRegisterRegistersRedemptionBesideTheProgram()
        {
            // The log's length before the click, so the check below sees only this registration.
            string registered = LogOf("regsvr32");
            Assert.True(Dialogs.Field<ToolStripMenuItem>(m_Window, "dllRegisterToolStripMenuItem").Available);
            // The program's folder is the test host's here: the stand-in DLL is put there, as beside OutlookMagic.exe.
            string dll = Path.Combine(Application.StartupPath, "Redemption.dll");
            // The DLL is copied beside the program only if none is there, and deleted afterwards,
            // leaving the folder as found.
            bool copied = !File.Exists(dll);
            if (copied)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Redemption.dll"), dll);
            }
            Dialogs dialogs = new Dialogs(form => "OK");
            try
            {
                Click("dllRegisterToolStripMenuItem", dialogs);
            }
            finally
            {
                if (copied)
                {
                    File.Delete(dll);
                }
            }

            // Exactly one silent registration of that path must have been logged.
            Assert.Equal("/s " + dll, LogOf("regsvr32").Substring(registered.Length).Trim());
            Assert.Contains("The Pre-Requisite components are installed.", dialogs.Said.Single());
        }

        [Fact]
        public void HelpContentsHasItsCompiledHelpBesideTheProgram()
        {
            // Clicking Help Contents answers its dialog with OK. The file beside the test host
            // must then begin with the compiled-help signature "ITSF".
            Click("helpContentsToolStripMenuItem", new Dialogs(form => "OK"));

            byte[] help = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help.chm"));
            Assert.Equal("ITSF", System.Text.Encoding.ASCII.GetString(help, 0, 4));
        }
    }
}
