/*
 * Checks that Log.Info appends an INFO line to a file named for today's date in LogsFolderPath. It
 * also checks that the first write removes old logs: a file last written 31 days ago is deleted,
 * while one from 29 days ago stays. The assembly attribute turns off parallel running, because
 * these tests share static state.
 */
using System;
using System.IO;
using System.Reflection;
using Logger;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void InfoLineLandsInTheDaysFileAndOldFilesAreCleanedOnTheFirstWrite()
        {
            var folder = Path.Combine(Path.GetTempPath(), "logtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var old = Path.Combine(folder, "old.log");
            var recent = Path.Combine(folder, "recent.log");
            File.WriteAllText(old, "x");
            File.WriteAllText(recent, "y");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-31));
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-29));
            Log.LogsFolderPath = folder;
            // Another test may have written first in this process; the first write of a new process is what this checks.
            typeof(Log).GetField("lastCleanupDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.MinValue);

            Log.Info("first line");

            // The day's file is named yyyy-MM-dd.log in local time, for example 2024-05-01.log.
            var today = File.ReadAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
            Assert.Contains(" : INFO : first line", today);
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
        }
    }
}
