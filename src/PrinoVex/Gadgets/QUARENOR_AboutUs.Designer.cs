namespace PrinoVex.Gadgets
{
    partial class QUARENOR_AboutUs
    {
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ProductName = new System.Windows.Forms.Label();
            this.ProductVersion = new System.Windows.Forms.Label();
            this.ProductWebsite = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Click += new System.EventHandler(this.SupportImage_Click);
            this.label1.Text = "Product:";
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.AutoSize = true;
            this.ProductName.Location = new System.Drawing.Point(70, 0);
            this.ProductName.AutoSize = true;
            this.label2.Text = "Version:";
            this.label2.Location = new System.Drawing.Point(0, 24);
            this.label2.AutoSize = true;
            this.ProductVersion.Location = new System.Drawing.Point(70, 24);
            this.ProductVersion.AutoSize = true;
            this.label3.Text = "Website:";
            this.label3.Location = new System.Drawing.Point(0, 48);
            this.label3.AutoSize = true;
            this.ProductWebsite.Location = new System.Drawing.Point(70, 48);
            this.ProductWebsite.AutoSize = true;
            this.ProductWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ProductWebsite_LinkClicked);
            this.panel1.Location = new System.Drawing.Point(88, 12);
            this.panel1.Size = new System.Drawing.Size(330, 72);
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.ProductName, this.label2, this.ProductVersion, this.label3, this.ProductWebsite });
            this.btnOK.Text = "OK";
            this.btnOK.Location = new System.Drawing.Point(343, 96);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(430, 130);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.pictureBox1, this.panel1, this.btnOK });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
