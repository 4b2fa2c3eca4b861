/*
 * Runs the whole conversion from a PST source folder to a destination folder and checks what it
 * prints, the statuses it reports and the files it leaves behind. Each run gets a fresh AppDomain
 * whose configuration file is a copy of the program's, with only the Filter setting swapped in.
 * Inside that domain, Runner either calls the program's entry point with the command-line
 * arguments or builds the main window, sets its boxes and dates, and clicks Initiate. Run bounds
 * this with a three-minute timeout on a thread of its own. Source and Destination make fresh
 * temporary folders for each test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QUARENOR.OutlookMagic;
using Xunit;

namespace OutlookMagic.Tests
{
    /// <summary>
    /// Runs the program's conversion in an AppDomain of its own, whose configuration file is the
    /// program's (or a copy with other settings), answering the demo notice with OK.
    /// </summary>
    public class Runner : MarshalByRefObject
    {
        /// <summary>What the program printed, then the grid's statuses.</summary>
        public string Run(string[] args, bool viaMain, string[] boxes, DateTime from, DateTime to)
        {
            // The program's printed lines are collected in this writer so the returned string
            // starts with them.
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            DataTable grid = null;
            // Every modal dialog shown during the run, the demo notice among them, is answered
            // with OK until this block ends and the timer is disposed.
            using (new Dialogs(form => "OK"))
            {
                if (viaMain)
                {
                    // Command-line path: the arguments reach the program as they would from a
                    // shell. The grid stays null, so only printed output is returned.
                    typeof(FrmMain).Assembly.EntryPoint.Invoke(null, new object[] { args });
                }
                else
                {
                    // The arguments are, in order, the source folder, the destination folder and
                    // the output type.
                    FrmMain window = new FrmMain(args[0], args[1], args[2]);
                    foreach (string box in boxes)
                    {
                        // A leading "!" means untick. For example, "!chkCalendar" sets
                        // chkCalendar.Checked to false, while "rbSubjectDateSender" sets that
                        // button's Checked to true. Checked is set by reflection because
                        // ButtonBase itself lacks it.
                        ButtonBase control = Dialogs.Field<ButtonBase>(window, box.TrimStart('!'));
                        control.GetType().GetProperty("Checked").SetValue(control, !box.StartsWith("!"), null);
                    }
                    // Both dates left at default(DateTime) are equal, so the window's pickers are
                    // then left as they are.
                    if (from != to)
                    {
                        Dialogs.Field<DateTimePicker>(window, "recvdFrom").Value = from;
                        Dialogs.Field<DateTimePicker>(window, "recvdTo").Value = to;
                    }
                    // The click is only made once the window reports every PST file loaded.
                    // DoEvents keeps this thread's message queue moving meanwhile.
                    while (!window.AllPSTFilesLoaded)
                    {
                        Application.DoEvents();
                    }
                    // The handler is called directly, and the table is read as soon as it returns.
                    window.btnInitiate_Click(window, EventArgs.Empty);
                    grid = Dialogs.Field<DataTable>(window, "m_PSTFileTable");
                }
            }
            // Statuses are appended after the printed text with no separator. For example,
            // "Conversion Starts…Conversion Ends" then "Error", which is why a failing file makes
            // the result end with "Error".
            return output + (grid == null ? "" : string.Join(",", grid.Rows.Cast<DataRow>().Select(row => row["Status"].ToString())));
        }
    }

    public class ConversionTests
    {
        /// <summary>
        /// The test output folder, holding the testdata files and the program's configuration file.
        /// </summary>
        static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>A source folder holding the named test files, each under its new name.</summary>
        internal static string Source(params string[] files)
        {
            // Arguments come in pairs: a file name under testdata, then its name in the new
            // folder. No arguments gives an empty folder, and an odd count reaches files[i + 1]
            // past the end.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            for (int i = 0; i < files.Length; i += 2)
            {
                File.Copy(Path.Combine(Here, "testdata", files[i]), Path.Combine(folder, files[i + 1]));
            }
            return folder;
        }

        /// <summary>
        /// Defaults: Filter stays "false", no boxes are changed, and equal default dates leave the
        /// pickers alone.
        /// </summary>
        static string Run(string source, string destination, string type, bool viaMain, string filter = "false", string[] boxes = null, DateTime from = default(DateTime), DateTime to = default(DateTime))
        {
            // The edited copy goes into a fresh folder of its own, so the configuration beside the
            // program is not changed.
            string config = Path.Combine(Destination(), "OutlookMagic.exe.config");
            // The swap only hits the exact text "Filter" value="false". With filter "false", the
            // copy is identical to the original.
            File.WriteAllText(config, File.ReadAllText(Path.Combine(Here, "OutlookMagic.exe.config")).Replace("\"Filter\" value=\"false\"", "\"Filter\" value=\"" + filter + "\""));
            // Assemblies load from the test output folder, while settings read inside the domain
            // come from the copy.
            AppDomain domain = AppDomain.CreateDomain("OutlookMagic", null, new AppDomainSetup() { ApplicationBase = Here, ConfigurationFile = config });
            string result = null;
            // The run gets its own thread so Join can bound it with a timeout. The result is
            // written by this closure and read only after Join.
            Thread thread = new Thread(() =>
            {
                // Runner is a MarshalByRefObject, so the new domain creates it and the returned
                // proxy runs Run over there.
                Runner runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                result = runner.Run(new[] { source, destination, type }, viaMain, boxes ?? new string[0], from, to);
            });
            thread.Start();
            // If the run has not ended after three minutes, this assertion fails before the domain
            // is unloaded.
            Assert.True(thread.Join(TimeSpan.FromMinutes(3)), "The conversion did not end.");
            // Unloading drops the program's assemblies and static state, so the next run starts
            // afresh.
            AppDomain.Unload(domain);
            return result;
        }

        internal static string Destination()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// A missing folder yields no files instead of throwing, so "nothing written" asserts as
        /// empty.
        /// </summary>
        static string[] Files(string folder, string pattern)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern, SearchOption.AllDirectories) : new string[0];
        }

        [Fact]
        public void CommandLineConvertsToEmlInTheFolderTreeFifteenAFolder()
        {
            string destination = Destination();
            // On the command line, EML output goes straight under the destination's "Personal
            // folders", with no folder named after the PST.
            string output = Run(Source("enron.pst", "enron.pst"), destination, "eml", true);

            // Exactly three printed lines are expected; the middle one names the PST without its
            // extension.
            Assert.Equal(new[] { "Conversion Starts", "enron is done.", "Conversion Ends" }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
            string personal = Path.Combine(destination, "Personal folders", "lokay-m", "MLOKAY (Non-Privileged)", "Personal");
            Assert.Equal(15, Files(personal, "*.eml").Length);
            Assert.Equal(14, Files(Path.Combine(destination, "Personal folders", "lokay-m", "MLOKAY (Non-Privileged)", "TW-Commercial Group"), "*.eml").Length);
            // The file is named after the mail's subject with _1 added.
            Assert.Contains(Path.Combine(personal, "TRIP INFO_1.eml"), Files(personal, "*.eml"));
            // MimeKit reads the written file back to check the sender and the attachment count.
            MimeKit.MimeMessage trip = MimeKit.MimeMessage.Load(Path.Combine(personal, "TRIP INFO_1.eml"));
            Assert.Equal("cbulf@oneok.com", trip.From.Mailboxes.Single().Address);
            Assert.Equal(2, trip.Attachments.Count());
        }

        [Fact]
        public void CommandLineMovesIntoADestinationGivenAsANetworkShare()
        {
            string destination = Destination();
            // \\tmp\<folder> is the share's form of /tmp/<folder> here.
            Run(Source("enron.pst", "enron.pst"), "\\" + destination.Replace('/', '\\'), "EML", true);

            // The share form of the path must still land the tree in the local folder.
            Assert.Equal(15, Files(Path.Combine(destination, "Personal folders", "lokay-m", "MLOKAY (Non-Privileged)", "Personal"), "*.eml").Length);
        }

        [Fact]
        public void MsgWithDateSenderSubjectNames()
        {
            string destination = Destination();
            // Driven through the window, MSG output goes under a folder named after the PST. The
            // radio button names each file by date, sender and subject, joined by hyphens.
            Run(Source("enron.pst", "enron.pst"), destination, "MSG", false, boxes: new[] { "rbSubjectDateSender" });

            string[] files = Files(Path.Combine(destination, "enron", "Personal folders", "lokay-m", "MLOKAY (Non-Privileged)", "Personal"), "*.msg");
            Assert.Equal(15, files.Length);
            Assert.Contains(files, file => Path.GetFileName(file) == "7-2-2001-cbulf-TRIP INFO_1.msg");
        }

        [Fact]
        public void AppointmentsBecomeVcsFilesOnlyWithCalendarTicked()
        {
            // The OST file is copied under a .pst name so the source folder offers it as a PST.
            string source = Source("pstextractortest@outlook.com.ost", "mailbox.pst");
            string ticked = Destination(), unticked = Destination();
            // The first run leaves the boxes untouched; the second unticks the calendar box.
            Run(source, ticked, "MSG", false);
            Run(source, unticked, "MSG", false, boxes: new[] { "!chkCalendar" });

            string[] calendar = Files(Path.Combine(ticked, "mailbox"), "*.vcs");
            Assert.Equal(9 + 15, calendar.Length);
            // The first calendar file must hold an event block.
            Assert.Contains("BEGIN:VEVENT", File.ReadAllText(calendar[0]));
            Assert.Empty(Files(unticked, "*.vcs"));
            // Unticking the calendar removes only the .vcs files; mails are still written.
            Assert.NotEmpty(Files(unticked, "*.msg"));
        }

        [Fact]
        public void FilterLeavesOutTheMailsReceivedOutsideTheRange()
        {
            string destination = Destination();
            DateTime from = new DateTime(2001, 10, 1), to = new DateTime(2001, 10, 31);
            // Filter is turned on in the configuration and the pickers are set to October 2001.
            Run(Source("enron.pst", "enron.pst"), destination, "MSG", false, "true", new string[0], from, to);

            string[] files = Files(destination, "*.msg");
            Assert.NotEmpty(files);
            // Each file's last-write time is checked against the range. The upper bound is a day
            // past the end, so anything during the last day passes.
            Assert.All(files, file => Assert.InRange(File.GetLastWriteTime(file), from, to.AddDays(1)));
        }

        [Fact]
        public void FilterMovesEveryTypeIntoTheFolderTree()
        {
            string destination = Destination();
            // Filter on, with the pickers left at whatever the window set.
            Run(Source("enron.pst", "enron.pst"), destination, "EML", false, "true");

            Assert.NotEmpty(Files(Path.Combine(destination, "Personal folders"), "*.eml"));
            // Exactly one folder named after the PST with "_" must exist, and it holds no .eml
            // files: they all moved into the tree.
            Assert.Empty(Files(Directory.GetDirectories(destination, "enron_*").Single(), "*.eml"));
        }

        [Fact]
        public void AnUnknownTypeFallsBackToMsg()
        {
            string destination = Destination();
            // An output type the program does not know gives the same MSG tree as MSG itself.
            Run(Source("enron.pst", "enron.pst"), destination, "DOC", true);

            Assert.Equal(15, Files(Path.Combine(destination, "enron", "Personal folders", "lokay-m", "MLOKAY (Non-Privileged)", "Personal"), "*.msg").Length);
        }

        [Fact]
        public void AFolderWithNoPstOrNoFolderEnds()
        {
            string output = Run(Source(), Destination(), "TXT", true);
            // An empty source folder and a source folder that does not exist must both give the
            // same output.
            string missing = Run(Path.Combine(Source(), "missing"), Destination(), "TXT", true);

            // Only the start and end lines are printed, and no grid is appended on the
            // command-line path.
            Assert.Equal("Conversion Starts" + Environment.NewLine + "Conversion Ends" + Environment.NewLine, output);
            Assert.Equal(output, missing);
        }

        [Fact]
        public void AFileThatIsNoPstShowsError()
        {
            string source = Source();
            // A text file given the .pst extension.
            File.WriteAllText(Path.Combine(source, "notes.pst"), "not an Outlook data file");

            // The window's last status must be Error.
            Assert.EndsWith("Error", Run(source, Destination(), "EML", false));
        }
    }
}
