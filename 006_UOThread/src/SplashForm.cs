/*
 * Builds a fixed-size dialog in code, with the notice labels and an OK button centred.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UOThread
{
    /// <summary>
    /// The licence notice: the days left of the subscription (label1, lblDays, label3), or the
    /// text Program puts in their place, and how to reach the office (label4, lblphone).
    /// </summary>
    public class SplashForm : Form
    {
        public Label label1;
        public Label lblDays;
        public Label label3;
        public Label label4;
        public Label lblphone;
        /// <summary>
        /// btnOK's DialogResult closes the form when shown with ShowDialog, and AcceptButton lets
        /// Enter do the same.
        /// </summary>
        private Button btnOK;

        public SplashForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.lblDays = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.lblphone = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Point(20, 20);
            this.label1.Size = new Size(460, 25);
            this.label1.Text = "Your subscription will expire in";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblDays
            // 
            this.lblDays.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Bold);
            this.lblDays.Location = new Point(20, 55);
            this.lblDays.Size = new Size(460, 45);
            this.lblDays.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Location = new Point(20, 105);
            this.label3.Size = new Size(460, 25);
            this.label3.Text = "days";
            this.label3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label4
            // 
            this.label4.Location = new Point(20, 145);
            this.label4.Size = new Size(460, 40);
            this.label4.Text = "To renew your subscription, please contact us at:";
            this.label4.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblphone
            // 
            this.lblphone.Location = new Point(20, 190);
            this.lblphone.Size = new Size(460, 25);
            this.lblphone.Text = "Tel:  555.010.0100";
            this.lblphone.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(210, 230);
            this.btnOK.Size = new Size(80, 28);
            this.btnOK.Text = "OK";
            // 
            // SplashForm
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(500, 275);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblphone);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Universal CPR";
            this.ResumeLayout(false);
        }
    }
}
