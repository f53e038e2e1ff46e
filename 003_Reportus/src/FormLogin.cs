/*
 * The constructor offers the saved servers, or the default server with UniversalCPR when there are
 * none, and fills in the saved user name. Login splits the chosen text, builds the connection
 * string in Settings, opens a DbManager on it and checks the user. It then hides this window and
 * shows the main one; each failed step returns with the dialog still open.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Rsdn.Framework.Data;

namespace Reportus
{
	/// <summary>
	/// The login window: the servers of SrvConn.txt ("server (database)"), user and password;
	/// then the same path as the command line: the connection string, the database check, the
	/// login, and the main window.
	/// </summary>
	public class FormLogin : Form
	{
		public ComboBox cbServer;
		public TextBox tbUser, tbPassword;
		public Button btnOK, btnCancel;
		private PictureBox picture;

		public FormLogin()
		{
			InitializeComponent();
			foreach (object server in Settings.GetServerList())
				cbServer.Items.Add(server);
			if (cbServer.Items.Count > 0)
				cbServer.SelectedIndex = 0;
			else
				cbServer.Text = Settings.GetServerName() + " (UniversalCPR)";
			tbUser.Text = Settings.UserName;
		}

		private void InitializeComponent()
		{
			this.picture = new PictureBox();
			this.cbServer = new ComboBox();
			this.tbUser = new TextBox();
			this.tbPassword = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.picture.Image = Properties.Resources.header_login;
			this.picture.Location = new Point(0, 0);
			this.picture.Size = new Size(360, 60);
			this.picture.SizeMode = PictureBoxSizeMode.StretchImage;
			AddLabel("Server:", 75);
			this.cbServer.Location = new Point(110, 72);
			this.cbServer.Size = new Size(230, 21);
			AddLabel("User name:", 105);
			this.tbUser.Location = new Point(110, 102);
			this.tbUser.Size = new Size(230, 20);
			AddLabel("Password:", 135);
			this.tbPassword.Location = new Point(110, 132);
			this.tbPassword.Size = new Size(230, 20);
			this.tbPassword.UseSystemPasswordChar = true;
			this.btnOK.Text = "Login";
			this.btnOK.Location = new Point(184, 170);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Location = new Point(265, 170);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Click += delegate { Close(); };
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(360, 210);
			this.Controls.AddRange(new Control[] { picture, cbServer, tbUser, tbPassword, btnOK, btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Report Manager - Login";
			this.ResumeLayout(false);
		}

		private void AddLabel(string text, int top)
		{
			Label l = new Label();
			l.Text = text;
			l.Location = new Point(15, top);
			l.Size = new Size(90, 20);
			this.Controls.Add(l);
		}

		/// <summary>"server (database)" as GetServerList writes it; a bare server means UniversalCPR.</summary>
		private static void Split(string choice, out string server, out string db)
		{
			// Example: "srv (Sales)" gives server srv and database Sales. "srv" does not match, so
			// the whole trimmed text is the server and the database is UniversalCPR.
			Match m = Regex.Match(choice.Trim(), @"^(.*?)\s*\(([^()]*)\)$");
			server = m.Success ? m.Groups[1].Value : choice.Trim();
			db = m.Success ? m.Groups[2].Value : "UniversalCPR";
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string server, db;
			Split(cbServer.Text, out server, out db);
			Settings.BuildConnectionString(server, db);
			try
			{
				// Creating and disposing a DbManager is the connection test; a SqlException is
				// shown and the dialog stays open for another try.
				using (DbManager dbm = new DbManager("DbConn"))
				{
				}
			}
			catch (SqlException se)
			{
				MessageBox.Show(se.Message, "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if (!Settings.Login(tbUser.Text, tbPassword.Text))
				return;
			MainForm main = new MainForm();
			// The login window is only hidden, so closing the main window also closes it.
			main.FormClosed += delegate { Close(); };
			Hide();
			main.Show();
		}
	}
}
