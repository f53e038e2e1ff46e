/*
 * Appends lines to a fixed debug text file, deletes it on request, and emails a report over SMTP.
 * FlushFile and WriteToFile take the same static mutex, so a delete and an append from threads in
 * this process never overlap. SendEmail works apart from the file and reports failure through its
 * return value.
 */
using System;
using System.IO;
using System.Threading;



namespace QuabeVan
{
    public class Debuger
    {
        
        /// <summary>
        /// Unnamed, so it orders only threads of this process; the finally blocks release it even
        /// when file access throws.
        /// </summary>
        static Mutex mMut = new Mutex();

        public static void FlushFile()
        {
            mMut.WaitOne();
            try
            {
                //if file exists, delete it
                if (File.Exists(Debuger.mFname))
                    File.Delete(Debuger.mFname);
            }
            finally
            {
                mMut.ReleaseMutex();
            }
        }

        // temporary file name: use full local file path
        static string mFname =
            @"C:\Program Files\Pelterel\Universal CPR\server_debug.txt" ;

        /// <summary>
        /// When write is false, nothing is written and the mutex is never taken.
        /// </summary>
        public static void WriteToFile(string line, bool write)
        {
            if (write)
            {
                mMut.WaitOne();
                try
                {
                    // append line to file (create if necessary)
                    File.AppendAllText(mFname, line + "\r\n");
                }
                finally
                {
                    mMut.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// using the email account's password from the setting "SmtpPassword"
        /// if error occurs, return string of message
        /// </summary>
        public static string SendEmail(string subject, string body)
        {

            try
            {
                // Uses smtp.gmail.com when the SmtpHost setting is absent, always on port 587.
                using (System.Net.Mail.SmtpClient Client = new
                    System.Net.Mail.SmtpClient(System.Configuration.ConfigurationManager.AppSettings["SmtpHost"] ?? "smtp.gmail.com", 587))
                {
                Client.EnableSsl = true;
                System.Net.NetworkCredential Credentials = new
                    System.Net.NetworkCredential("debug-reports@mail.example", System.Configuration.ConfigurationManager.AppSettings["SmtpPassword"]);
                Client.Credentials = Credentials;
                Client.Send("debug-reports@mail.example",
                    "debug-reports@mail.example", subject, body);
                }
            }
            catch (Exception ex)
            {
                //return error
                return ex.Message;
            }
            // Null means the send succeeded; otherwise the caller gets the exception message.
            return null;
        }
    }
}
