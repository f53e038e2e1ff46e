/*
 * Starts the report application. With at least a user name and a password on the command line, it
 * builds the connection string, checks the connection and logs in, then shows the main form
 * directly. Without those arguments, or when the login fails, it shows the login form.
 */
using System;
using System.Windows.Forms;
using Rsdn.Framework;
using Rsdn.Framework.Data;
using System.Data.SqlClient;

namespace Reportus
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both calls must run before the first window is created, so they come ahead of any
            // form or message box.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string dbName = "UniversalCPR";
            // The arguments are read by position as user, password, server and database. If the
            // server is absent, Settings looks one up from its file.
            if (args.Length >= 2)
            {
                string srv = "";
                if (args.Length >= 3)
                {
                    srv = args[2];
                }
                if (args.Length >= 4)
                {
                    dbName = args[3];
                }
                Settings.BuildConnectionString(srv, dbName);
                //-------------- check connection to database ----------------
                try
                {
                    // The empty block only creates and disposes a manager on "DbConn", which the
                    // line above registers. A SqlException raised there ends the program after the
                    // message.
                    using(DbManager db = new DbManager("DbConn"))
                    {
                    }
                }
                catch (SqlException se)
                {
                    MessageBox.Show(se.Message, "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (Settings.Login(args[0], args[1]))
                {
                    Application.Run(new MainForm());
                }
                else
                {
                    Application.Run(new FormLogin());
                }
            }
            else
            {
                Application.Run(new FormLogin());
            }
        }
    }
}
