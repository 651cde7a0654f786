using System;
using System.Collections.Concurrent;
using System.IO;
using ZKtekoAPI;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// A fresh folder for the stand-in reader's touches, named by its setting.
    /// </summary>
    public sealed class TouchFolder
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "touches-" + Guid.NewGuid().ToString("N"));

        public TouchFolder()
        {
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("READER_TOUCH_FOLDER", Path);
        }

        /// <summary>
        /// Drops a touch of the finger the text names.
        /// </summary>
        public void Touch(string finger)
        {
            var temporary = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(temporary, finger);
            File.Move(temporary, System.IO.Path.Combine(Path, Guid.NewGuid().ToString("N") + ".touch"));
        }
    }

    /// <summary>
    /// A reader on a fresh touch folder whose events are collected.
    /// </summary>
    public sealed class CollectingReader : IDisposable
    {
        public readonly TouchFolder Folder = new TouchFolder();
        public readonly ZKteko Reader;
        private readonly BlockingCollection<FingeArgs> scans = new BlockingCollection<FingeArgs>();

        public CollectingReader()
        {
            Reader = new ZKteko();
            Reader.Ev_FingerScaned += (sender, e) => scans.Add(e);
        }

        public FingeArgs Touch(string finger)
        {
            Folder.Touch(finger);
            Assert.True(scans.TryTake(out var scan, TimeSpan.FromSeconds(10)), "no scan event");
            return scan;
        }

        public void Dispose() => Reader.Close();
    }
}
