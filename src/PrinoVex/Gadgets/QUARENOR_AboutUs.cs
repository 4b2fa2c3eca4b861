/*
 * An about window with static labels, an OK button that closes it, and two links that each start a
 * separate browser process. A failed launch shows an alert with the exception text instead of
 * propagating.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;

namespace PrinoVex.Gadgets
{
    using System.Windows.Forms;

    public partial class QUARENOR_AboutUs : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private PictureBox pictureBox1;
        internal Label ProductName;
        internal Label ProductVersion;
        internal Label label1;
        internal Label label2;
        internal Label label3;
        private Button btnOK;
        internal LinkLabel ProductWebsite;

        public QUARENOR_AboutUs()
        {
            // components is cleared before InitializeComponent runs, so Dispose frees the
            // container only if one was assigned afterwards.
            this.components = null;
            this.InitializeComponent();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        private void supportLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
        }

        private void ProductWebsite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Starts the program named iexplore with the link label's current text as its
                // argument.
                Process p = new Process();
                p.StartInfo.FileName = "iexplore";
                p.StartInfo.Arguments = ProductWebsite.Text;
                p.Start();
                // Disposing the Process object frees only this handle; the started browser keeps
                // running.
                p.Dispose();
            }
            catch (Exception ex)
            {
                // Any launch failure, such as the program not being found, is reported with its
                // message and stack trace and is not rethrown.
                PrinoVex.Gadgets.Util.ShowAlert("RedirectError", ex.Message + ex.StackTrace);
            }
        }

        private void SupportImage_Click(object sender, EventArgs e)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "iexplore";
                p.StartInfo.Arguments = "http://messenger.providesupport.com/messenger/xpress.html";
                p.Start();
                p.Dispose();
            }
            catch (Exception ex)
            {
                PrinoVex.Gadgets.Util.ShowAlert("RedirectError", ex.Message + ex.StackTrace);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
