/*
 * Wraps message boxes, shows the About dialog filled with the product, version and website, and
 * handles licence activation, where IsFullVersion and ActivateProduct both go through
 * LicenceServer. ActivateProduct builds a modal key dialog in code and reads the trimmed key
 * before the dialog is disposed. It answers an empty key with an alert; otherwise it shows the
 * server's reply text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
    public enum Choice { OK, YESNO }

    public enum IconType { INFORMATION }

    /// <summary>
    /// Alerts, the About box and the activation of a product through the vendor's licence server.
    /// </summary>
    public static class Util
    {
        public static void ShowAlert(string title, string message)
        {
            MessageBox.Show(message, title);
        }

        /// <summary>
        /// The company and icon arguments are ignored. The caption is the product and the icon is
        /// always Information. Choice.YESNO gives Yes and No buttons, and any other choice gives a
        /// single OK.
        /// </summary>
        public static DialogResult ShowAlert(string company, string product, string message, Choice choice, IconType icon)
        {
            return MessageBox.Show(message, product, choice == Choice.YESNO ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowAboutUs(string company, string product, string version, string website)
        {
            // The using block disposes the dialog after ShowDialog returns, because a form shown
            // modally is not disposed when it closes.
            using (QUARENOR_AboutUs about = new QUARENOR_AboutUs())
            {
                about.Text = "About " + product;
                about.ProductName.Text = product;
                about.ProductVersion.Text = version;
                about.ProductWebsite.Text = website;
                about.ShowDialog();
            }
        }

        public static bool IsFullVersion()
        {
            return LicenceServer.IsActivated();
        }

        /// <summary>
        /// Asks for the licence key and sends it to the licence server; an empty key is not sent.
        /// </summary>
        public static void ActivateProduct(string company, string product)
        {
            string key = null;
            using (Form dialog = new Form())
            {
                TextBox txtKey = new TextBox() { Location = new Point(12, 32), Width = 316 };
                Button btnOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(172, 64) };
                Button btnCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(253, 64) };
                dialog.Text = "Activate " + product;
                dialog.ClientSize = new Size(340, 100);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterScreen;
                dialog.Controls.AddRange(new Control[] { new Label() { Text = "Licence key:", Location = new Point(12, 12), AutoSize = true }, txtKey, btnOK, btnCancel });
                dialog.AcceptButton = btnOK;
                dialog.CancelButton = btnCancel;
                // Cancel, Escape (through CancelButton) and closing the window all give a result
                // other than OK. In that case nothing is sent, and the return inside using still
                // disposes the dialog.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Read inside the using block, before the dialog and its text box are disposed.
                key = txtKey.Text.Trim();
            }
            if (key.Length == 0)
            {
                ShowAlert(product, "Please enter the licence key.");
                return;
            }
            string reply;
            // The bool result is not checked. The reply text is shown in either case, titled with
            // the product.
            LicenceServer.Activate(company, product, key, out reply);
            ShowAlert(product, reply);
        }
    }
}
