/*
 * Holds product constants and the entry point, which either runs the main form as a normal window
 * or drives it without a message loop.
 */
using System.Windows.Forms;

namespace QUARENOR.OutlookMagic
{
    internal class OutlookMagic
    {
        
        internal const string ProductName = "QUARENOR Outlook Magic v3.1.0.0";
        internal const string ProductDemoname = "QUARENOR Outlook Magic Demo v3.1";
        internal const string CompanyName = "QUARENOR";
        internal const string Website = "http://www.vendor.example/";
        internal const string BuyWebsite = "http://www.vendor.example/outlook-magic.html";

        /// <summary>
        /// With a source folder, a destination folder and a type, converts without the window;
        /// otherwise opens it.
        /// </summary>
        [System.STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 3)
            {
                FrmMain frmMain = new FrmMain(args[0], args[1], args[2]);
                // Pumps window messages until the form reports all PST files loaded, since the
                // conversion may start only after that; no message loop runs afterwards.
                while (!frmMain.AllPSTFilesLoaded)
                {
                    Application.DoEvents();
                }
                frmMain.btnInitiate_Click(frmMain, System.EventArgs.Empty);
                return;
            }
            Application.Run(new FrmMain());
        }
    }
}
