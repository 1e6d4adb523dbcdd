/*
 * Appends one timestamped line per call to App_Data/ErrorLog.txt under the application root and
 * creates the folder when it is absent. A single static lock makes concurrent requests in the
 * process write one at a time, so their lines do not interleave or collide on the file.
 */
using System;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public static class ErrorLog
    {
        private static readonly object oLock = new object();

        // Appends a timestamped line to the site's App_Data/ErrorLog.txt
        public static void WriteLog(string sPage, string sMethod, string sMessage)
        {
            string sDir = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            lock (oLock)
            {
                Directory.CreateDirectory(sDir);
                File.AppendAllText(Path.Combine(sDir, "ErrorLog.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + sPage + " " + sMethod + " " + sMessage + Environment.NewLine);
            }
        }
    }
}
