using System;
using System.IO;

namespace UOThread
{
    /// <summary>
    /// Writes the program's log lines, with their time, to UOThread.log in the working folder
    /// when IsDebug is set.
    /// </summary>
    public static class Logger
    {
        public static bool IsDebug = false;

        private static readonly object mLock = new object();

        public static void Write(string message)
        {
            if (!IsDebug)
                return;
            lock (mLock)
            {
                try
                {
                    File.AppendAllText("UOThread.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
