/*
 * Appends one tab-separated line (time to the millisecond, source, message) to GarvoTec.log in the
 * application base directory; the lock keeps this process's threads from interleaving lines.
 */
using System;
using System.IO;

namespace GarvoTecLogger
{
    public static class Log
    {
        private static readonly object fileLock = new object();

        public static void Write(string source, string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + source + "\t" + message + Environment.NewLine;
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarvoTec.log"), line);
            }
        }
    }
}
