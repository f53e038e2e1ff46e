/*
 * Deletes a fixed debug log file while holding a static mutex, so deletions from different threads
 * do not overlap.
 */
using System.IO;
using System.Threading;

namespace CyreVio
{
   public class Debuger
   {

      private static Mutex mMut = new Mutex();

      private static string GetFileName()
      {
         // A relative name, so the file resolves against the process's current working directory.
         return "client_debug.txt";
      }

      private static string mFname = GetFileName();

      public static void FlushFile()
      {
         mMut.WaitOne();
         if (File.Exists(mFname))
         {
            File.Delete(mFname);
         }
         mMut.ReleaseMutex();
      }
      public static void WriteToFile(string line)
      {
      }


   }
}
