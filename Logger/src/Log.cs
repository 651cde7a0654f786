/*
 * Appends timestamped, labelled lines to one log file per local calendar day, kept in a folder
 * that defaults to "Logs" under the application base directory. Info, Warn and Error all pass
 * through SaveText. Under a single lock, SaveText resolves and creates the folder, runs cleanup at
 * most once a day, then opens the day's file, appends one line and closes it. Cleanup deletes .log
 * files whose last write is older than the retention period. Exceptions are swallowed, so callers
 * never see logging errors.
 */
using System;
using System.IO;

namespace Logger
{
    public static class Log
    {
        /// <summary>
        /// Empty or whitespace means the default folder is used, and the resolved path is stored
        /// back here on the first write.
        /// </summary>
        public static string LogsFolderPath = "";

        private static readonly object sync = new object();
        /// <summary>
        /// DateTime.MinValue.Date never equals today, so the first write in the process always
        /// triggers cleanup; only touched inside the lock.
        /// </summary>
        private static DateTime lastCleanupDate = DateTime.MinValue.Date;
        private const int LogRetentionDays = 30;

        private static void SaveText(string message, string label)
        {
            try
            {
                // Log may be called from multiple threads.
                lock (sync)
                {
                    if (string.IsNullOrWhiteSpace(LogsFolderPath))
                    {
                        LogsFolderPath = Path.Combine(
                            AppDomain.CurrentDomain.BaseDirectory,
                            "Logs");
                    }

                    if (!Directory.Exists(LogsFolderPath))
                        Directory.CreateDirectory(LogsFolderPath);

                    CleanupOldLogs();

                    // The name holds only the date, so all writes on one day append to the same
                    // file and the first write after midnight starts a new one.
                    string DTS = DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                    // The writer is opened and disposed on every call, so no file handle stays
                    // open between writes.
                    using (StreamWriter SW = new StreamWriter(
                        Path.Combine(LogsFolderPath, DTS), append: true, encoding: System.Text.Encoding.UTF8))
                    {
                        SW.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} : {1} : {2}", DateTime.Now, label, message);
                    }
                }
            }
            catch{}
        }

        private static void CleanupOldLogs()
        {
            // The date is recorded before any deletion is tried, so a failed cleanup is not
            // retried until the next day.
            if (lastCleanupDate == DateTime.Today)
                return;

            lastCleanupDate = DateTime.Today;

            try
            {
                // The cutoff keeps the current time of day: a file last written 30 days and one
                // hour ago is deleted, while one written 29 days ago stays.
                DateTime cutoff = DateTime.Now.AddDays(-LogRetentionDays);

                foreach (string FilePath in Directory.GetFiles(LogsFolderPath, "*.log"))
                {
                    try
                    {
                        FileInfo FI = new FileInfo(FilePath);

                        // Age comes from the file's last write time, not from the date in its
                        // name.
                        if (FI.LastWriteTime < cutoff)
                            File.Delete(FilePath);
                    }
                    catch
                    {
                        // Ignore locked/inaccessible log files.
                        // Logging failure must not crash the caller.
                    }
                }
            }
            catch
            {
                // Ignore cleanup failure safely.
            }
        }

        public static void Info(string message) => SaveText(message, "INFO");

        public static void Warn(string message) => SaveText(message, "WARN");

        public static void Error(string message) => SaveText(message, "ERROR");
    }
}
