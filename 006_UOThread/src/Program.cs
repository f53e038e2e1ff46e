/*
 * Runs a one-shot license check for a client program. It picks a SQL Server from the command line
 * or a local server list, reads the single Business_Center row, decodes the stored expiry date and
 * encrypted connection limit, and counts the distinct other client hosts connected to the
 * database. It sends these to the Expirator web service, which returns a blocked flag and may
 * return a new expiry date and limit; if the call fails, it falls back to the local values.
 * Changed values are written back to the row. If the license is blocked or the host count reaches
 * the limit, it closes the caller's window or kills the client processes, then may show a splash
 * dialog.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

using Rsdn.Framework.Data;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using UOThread.PelterelWS;
using System.Configuration;

namespace UOThread
{
    public class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string serverName = string.Empty;
            string databaseName = @"UniversalCPR";
            Logger.IsDebug = true;
            // Handle of the caller's window; 0 means none was passed, and the kill-processes path
            // is used instead of a message.
            int hWindow = 0;

            try
            {

                if (args.Length > 0 && args[0] != null)
                {
                    // The first argument has the form "server;windowHandle;database". For example,
                    // "SRV1;1234;OtherDb" gives serverName SRV1, hWindow 1234 and databaseName
                    // OtherDb. A non-numeric handle makes int.Parse throw, which ends the whole
                    // run in the outer catch.
                    string[] parms = args[0].Split(';');
                    if (parms.Length >= 2)
                        hWindow = int.Parse(parms[1]);
                    if (parms.Length >= 1)
                        serverName = parms[0];
                    if (parms.Length >= 3)
                        databaseName = parms[2];
                    foreach (string arg in args)
                    {
                        Logger.Write("arg: " + arg);
                    }
                }
                string srvpath = @"c:\Program Files\Pelterel\Universal CPR\SrvConn.txt";
                // The server list is read only when no server came from the arguments.
                if (serverName == string.Empty && File.Exists(@"c:\Program Files\Pelterel\Universal CPR\SrvConn.txt"))
                {
                    try
                    {
                        using (StreamReader sr = new StreamReader(srvpath))
                        {
                            // Each line is "flag<TAB>server". A line whose flag is TRUE (any case)
                            // overrides serverName, so the last TRUE line wins. Other lines only
                            // fill serverName while it is still empty. For example, "FALSE\tA"
                            // then "TRUE\tB" yields B, and "FALSE\tA" then "FALSE\tC" yields A.
                            // Read errors are swallowed, and whatever was read so far is kept.
                            while (sr.EndOfStream == false)
                            {
                                string line = sr.ReadLine();
                                string[] parts = line.Split('\t');
                                if (parts[0].ToUpper() == "TRUE")
                                    serverName = parts[1];
                                else
                                {
                                    if (serverName == string.Empty)
                                        serverName = parts[1];
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                string connection = @"Server=" + serverName + ";Database=" + databaseName + ";User ID=" + ConfigurationSettings.AppSettings.Get("DbUser") + ";Password=" + ConfigurationSettings.AppSettings.Get("DbPassword");
                // A configured ConnectionString replaces the built one. If a server is known, only
                // its "Server=...;Data" part is rewritten. For example, "Server=old;Database=X"
                // with serverName new becomes "Server=new;Database=X".
                if (ConfigurationSettings.AppSettings.Get("ConnectionString") != null)
                {
                    connection = ConfigurationSettings.AppSettings.Get("ConnectionString");
                    Regex regex = new Regex(@"Server\s*=\s*(.+);\s*Data", RegexOptions.IgnoreCase);
                    if (serverName != string.Empty && regex.IsMatch(connection))
                    {
                        connection = regex.Replace(connection, "Server=" + serverName + ";Data");
                    }
                }
                // Appended in both cases, so the timeout holds whether the string was built or
                // configured.
                connection += ";Connection Timeout=60";
                Logger.Write("Connecting to server: " + serverName);

                DbManager.AddConnectionString(connection);

                DataTable dt = new DataTable();

                using (DbManager db = new DbManager())
                {
                    db.SetCommand("SELECT * FROM Business_Center").ExecuteDataTable(dt);
                }
                bool Blocked = false;
                bool ClientsBlocked = false;
                // DaysLeft stays -1 when the row check below fails, which later selects the
                // expired splash.
                int DaysLeft = -1;

                // Exactly one row is required; zero or several rows skip all checks and set
                // Blocked.
                if (dt.Rows.Count == 1)
                {
                    Logger.Write("Connection succesfull");
                    int maxconn = -1;
                    // The position of each pair in chargrid is the digit it encodes (AK is 0, BZ
                    // is 1 … JX is 9). Array.IndexOf gives -1 for a pair not in the grid.
                    string[] chargrid = new string[] { "AK", "BZ", "CY", "DN", "EO", "FP", "GR", "HS", "IT", "JX" };
                    string localCode = dt.Rows[0]["EZ"].ToString();
                    // EZ holds eight pairs in ddMMyyyy order, and this reassembles them as
                    // "yyyy/MM/dd". For example, a code starting "BZAK" for the day gives "10" for
                    // the day part. The write-back loop further down produces the same layout.
                    string licenseExpirationDate = (Array.IndexOf(chargrid, localCode.Substring(8, 2))).ToString() +
                    (Array.IndexOf(chargrid, localCode.Substring(10, 2))).ToString() +
                    (Array.IndexOf(chargrid, localCode.Substring(12, 2))).ToString() +
                    (Array.IndexOf(chargrid, localCode.Substring(14, 2))).ToString() + "/" +
                    (Array.IndexOf(chargrid, localCode.Substring(4, 2))).ToString() +
                    (Array.IndexOf(chargrid, localCode.Substring(6, 2))).ToString() + "/" +
                    (Array.IndexOf(chargrid, localCode.Substring(0, 2))).ToString() +
                    (Array.IndexOf(chargrid, localCode.Substring(2, 2))).ToString();

                    string Connstatus = dt.Rows[0]["UZ"].ToString();
                    if (Connstatus != null && Connstatus != "")
                    {
                        try
                        {
                            // UZ holds the connection limit encrypted with RijndaelSimple.
                            // Decryption must use the same parameters as the Encrypt call that
                            // writes UZ. If decryption or conversion fails, maxconn stays -1,
                            // which is later reported as limit 99.
                            maxconn = Convert.ToInt32(
                            RijndaelSimple.Decrypt((dt.Rows[0]["UZ"].ToString())
                            /* encryption constants*/
                            , "PASSPHRASE"
                            , "SALT_VALUE"
                            , "SHA1"
                            , 2
                            , "INIT_VECTOR_0000"
                            , 256
                            ));
                        }
                        catch { }
                    }

                    string query = "select HOST_NAME()";

                    Logger.Write("counting hosts");
                    Hashtable hosts = new Hashtable();
                    string hostToSkip = "";
                    using (DbManager db = new DbManager())
                    {
                        // HOST_NAME() returns this machine's name as SQL Server sees it, so this
                        // client is not counted against the limit.
                        hostToSkip = (String)db.SetCommand(query).ExecuteScalar();

                        DataTable processes = new DataTable("processes");
                        db.SetCommand(CommandType.StoredProcedure, "master..sp_Who2")
                            .ExecuteDataTable(processes);

                        // A connection counts only if it is on the same database, comes from
                        // another host, and has a non-empty program name that does not contain
                        // "sql". Hosts are Hashtable keys, so three connections from one
                        // workstation count as one host.
                        foreach (DataRow row in processes.Rows)
                        {
                            if ((
                                (row["DBName"].ToString() == databaseName))
                                && ((row["Hostname"].ToString().Trim() != hostToSkip)
                                && (!row["ProgramName"].ToString().ToLower().Contains("sql")
                                && (row["ProgramName"].ToString() != ""))))
                            {
                                hosts[row["Hostname"].ToString()] = 1;
                            }
                        }
                        Logger.Write("hosts:" + hosts.Count);
                        foreach (string host in hosts.Keys)
                        {
                            Logger.Write("host: " + host);
                        }
                    }

                    DateTime newexpdate;
                    int newmaxconn = -1;
                    InfoObject info = new InfoObject();
                    try
                    {
                        // IsActive is true only when LZ equals this exact literal; the write-back
                        // below stores the same literal for an unblocked result.
                        info.IsActive = (dt.Rows[0]["LZ"].ToString()) == @"01010101101001010101";
                        info.AccountNumber = "";
                        info.BusinessName = dt.Rows[0]["BusinessName"].ToString();
                        info.FirstName = dt.Rows[0]["CFirstName"].ToString();
                        info.LastName = dt.Rows[0]["CLastName"].ToString();
                        info.Address = dt.Rows[0]["Address"].ToString();
                        info.Cell = dt.Rows[0]["PNMobile"].ToString();
                        info.City = dt.Rows[0]["City"].ToString();
                        info.Province = dt.Rows[0]["Province"].ToString();
                        info.Telephone = dt.Rows[0]["PNLine1"].ToString();
                        info.Fax = dt.Rows[0]["Fax"].ToString();
                        info.PostalCode = dt.Rows[0]["PostalCode"].ToString();
                        info.ReleaseDate = dt.Rows[0]["ReleaseDate"].ToString();
                        info.ServerVersion = dt.Rows[0]["ServerVersion"].ToString();
                        info.StartDate = DateTime.Today;
                        // DateTime.Parse on the decoded "yyyy/MM/dd" string. A bad code (for
                        // example a -1 digit) throws FormatException, which neither catch below
                        // handles, so the outer catch ends the run.
                        info.ExpiryDate = DateTime.Parse(licenseExpirationDate);
                        info.LastUpdateDate = DateTime.Now; ;
                        info.MaxConnStatus = hosts.Count;
                        if (maxconn == -1)
                        {
                            info.ConnectionLimit = 99; //unlimited
                        }
                        else
                        {
                            info.ConnectionLimit = maxconn;
                        }
                        // An existing WebID is reused. A new Guid is made only when the column is
                        // null or empty.
                        if ((dt.Rows[0]["WebID"] != DBNull.Value) && (dt.Rows[0]["WebID"].ToString() != ""))
                        {
                            info.WebID = dt.Rows[0]["WebID"].ToString();
                        }
                        else
                        {
                            info.WebID = Guid.NewGuid().ToString();
                        }



                        Logger.Write("WS request for ns");
                        UOThread.PelterelWS.Expirator expirator = new UOThread.PelterelWS.Expirator();
                        // If the service reports a name change, a fresh WebID is generated before
                        // the expiration check, so CheckExpiration already sees the new id.
                        bool ns = expirator.CheckNameChanged(info);
                        if (ns)
                        {
                            Logger.Write("true");
                            info.WebID = Guid.NewGuid().ToString();
                        }


                        Logger.Write("WS request");
                        Blocked = expirator.CheckExpiration(info, out newexpdate, out newmaxconn);
                        Logger.Write("WS request succesfull");
                        //update webid;
                        using (DbManager db = new DbManager())
                        {
                            db.SetCommand("Update Business_Center SET WebID=@webId",
                                db.Parameter("@webId", info.WebID)).ExecuteNonQuery();
                        }

                    }
                    catch (System.Net.WebException ex)
                    {
                        Logger.Write("exception: " + ex.Message);
                        // If the service is unreachable or its reply cannot be processed, the
                        // decision is made locally. The license is blocked when LZ is not active
                        // or the decoded expiry date has passed, and the local date and limit are
                        // kept.
                        newexpdate = info.ExpiryDate;
                        newmaxconn = maxconn;
                        Blocked = !info.IsActive || System.DateTime.Now > info.ExpiryDate;
                    }
                    catch (InvalidOperationException ex)
                    {
                        Logger.Write("WS critical error: " + ex.Message);
                        newexpdate = info.ExpiryDate;
                        newmaxconn = maxconn;
                        Blocked = !info.IsActive || System.DateTime.Now > info.ExpiryDate;
                    }


                    // Format "00010101" is DateTime's default value. Together with the equality
                    // test, this rewrites EZ only when the service sent a real, different date.
                    if ((newexpdate.ToString("yyyyMMdd") != "00010101") && (newexpdate != info.ExpiryDate))
                    {
                        string nwexpirationDate = newexpdate.ToString("ddMMyyyy");
                        licenseExpirationDate = "";
                        // Encodes each of the eight ddMMyyyy digits as its chargrid pair. For
                        // example, 05032025 becomes AK FP AK DN CY AK CY FP, joined with no
                        // spaces.
                        for (int i = 0; i < 8; i++)
                        {
                            licenseExpirationDate += chargrid[Convert.ToInt32(nwexpirationDate.Substring(i, 1))];
                        }
                        using (DbManager db = new DbManager())
                        {
                            db.SetCommand("UPDATE Business_Center SET EZ=@code, LZ=@lock",
                                db.Parameter("@code", licenseExpirationDate),
                                db.Parameter("@lock", Blocked ? "01010101010101010101" : "01010101101001010101"),
                                db.Parameter("@name", info.BusinessName)).ExecuteNonQuery();
                        }
                    }
                    // UZ is rewritten only when the service returned a limit other than -1 that
                    // differs from the decrypted local one. It is encrypted with the same
                    // parameters used for decryption above.
                    if ((newmaxconn != maxconn) && (newmaxconn != -1))
                    {
                        using (DbManager db = new DbManager())
                        {
                            db.SetCommand("UPDATE Business_Center SET UZ=@code2",
                                  db.Parameter("@code2", RijndaelSimple.Encrypt(newmaxconn.ToString()
                                     , "PASSPHRASE"
                                     , "SALT_VALUE"
                                     , "SHA1"
                                     , 2
                                     , "INIT_VECTOR_0000"
                                     , 256
                                     )),
                                  db.Parameter("@name", info.BusinessName)).ExecuteNonQuery();
                        }

                    }



                    // Whole days from today to the new expiry. For example, an expiry ten days
                    // away gives 10, and yesterday gives -1.
                    DaysLeft = (newexpdate - System.DateTime.Today).Days;
                    Logger.Write("hosts:" + hosts.Count + " max clients:" + newmaxconn);
                    // The check is >=, so reaching the limit already blocks. For example, 5 hosts
                    // with a limit of 5 sets ClientsBlocked.
                    if (hosts.Count >= newmaxconn)
                    {
                        ClientsBlocked = true;
                    }
                }
                else
                {
                    Blocked = true;
                }

                if ((Blocked) || (ClientsBlocked))
                {
                    // With a caller window, message 16 with wParam 1000 is sent to it. Without
                    // one, every process with that name on this machine is killed.
                    if (hWindow > 0)
                    {
                        NativeMethods.SendMessageA(
                                               new IntPtr(hWindow),
                                               (int)16,
                                               (int)1000,
                                               (uint)0);
                    }
                    else
                    {
                        Process[] currprocesses = Process.GetProcessesByName("Universal Scheduling");
                        foreach (Process currprocess in currprocesses)
                        {
                            currprocess.Kill();
                        }
                    }
                }

                // The limit message takes precedence; the expiry splash is shown only when clients
                // are not blocked.
                if (ClientsBlocked)
                {
                    SplashForm frmSplash = new SplashForm();
                    frmSplash.WindowState = FormWindowState.Normal;
                    frmSplash.TopMost = true;
                    frmSplash.label3.Visible = frmSplash.label1.Visible = false;
                    frmSplash.lblDays.Text = "The maximum number of licensed users has been reached!";
                    frmSplash.lblDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
                    frmSplash.lblDays.Top -= 40;
                    frmSplash.lblDays.Height += 50;
                    frmSplash.lblphone.Text = "Tel:  555.010.0100 x 3";
                    frmSplash.label4.Top -= 20;
                    frmSplash.label4.Height += 30;
                    frmSplash.label4.Text = "In order to log in, one user must log out or you may purchase additional licenses.  To order additional licenses, please contact us at:";
                    frmSplash.ShowDialog();
                }
                else if (DaysLeft <= 15) 
                {
                    SplashForm frmSplash = new SplashForm();
                    frmSplash.WindowState = FormWindowState.Normal;
                    frmSplash.TopMost = true;
                    if (DaysLeft > 0)
                    {
                        frmSplash.lblDays.Text = DaysLeft.ToString("D");
                    }
                    else
                    {
                        frmSplash.label3.Visible = frmSplash.label1.Visible = false;
                        frmSplash.lblDays.Text = "Your subscription is expired!";
                        frmSplash.lblDays.Top -= 40;
                        frmSplash.lblDays.Height += 50;
                    }
                    frmSplash.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                Logger.Write("exception: " + exc.Message);
            }

            return 0;
        }

        /// <summary>
        /// Starts as "0" and is not assigned anywhere in this class, so GetStatus returns "0".
        /// </summary>
        private string mStatus = "0";

        public string GetStatus()
        {
            return mStatus;
        }

        /// <summary>
        /// Application.Exit closes all open forms and ends their message loops, which also closes a
        /// splash dialog shown with ShowDialog.
        /// </summary>
        public void DestroyThread()
        {
            Application.Exit();
        }

        /// <summary>
        /// Win32 user32 entry points used through P/Invoke.
        /// </summary>
        internal class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr FindWindow([MarshalAs(UnmanagedType.LPTStr)] string lpClassName,
                                                    [MarshalAs(UnmanagedType.LPTStr)] string lpWindowName);

            /// <summary>
            /// The ANSI SendMessage. It is synchronous, so the run waits until the target window
            /// has processed the message.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern int SendMessageA(IntPtr hwnd, int wMsg,
                                                   int wParam, uint lParam);
        }
    }
}
