// STAND-IN: the fingerprint reader device and its SDK, which cannot be had here. A plain
// replacement: the "device" is a folder named by the setting READER_TOUCH_FOLDER (an environment
// variable); each file dropped into it is one finger touch, taken and removed, whose text names the
// finger. The template is derived from that text, so the same text is the same finger, and the
// touch's image is drawn from it. The database adds, deletes, identifies and merges templates,
// with a score for a match. Nothing here knows about employees.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Reader
{
    public static class ReturnCodes
    {
        public const int Ok = 0;
        public const int NoTouch = -8;
        public const int BadTouch = -17;
    }

    public sealed class FingerprintDevice : IDisposable
    {
        public const string FolderSetting = "READER_TOUCH_FOLDER";

        private readonly string folder;

        private FingerprintDevice(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Opens the reader; throws when none is attached (no folder set, or it does not exist).
        /// </summary>
        public static FingerprintDevice Open()
        {
            string folder = Environment.GetEnvironmentVariable(FolderSetting);
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
                throw new InvalidOperationException("No fingerprint reader attached (" + FolderSetting + " names no folder)");
            return new FingerprintDevice(folder);
        }

        /// <summary>
        /// Takes the oldest touch: NoTouch when there is none, BadTouch when its text is empty.
        /// </summary>
        public int Capture(out byte[] template, out Bitmap image)
        {
            template = null;
            image = null;
            var file = new DirectoryInfo(folder).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).FirstOrDefault();
            if (file == null)
                return ReturnCodes.NoTouch;
            string text;
            try
            {
                text = File.ReadAllText(file.FullName).Trim();
                file.Delete();
            }
            catch (IOException)
            {
                // Still being written: taken on a later capture.
                return ReturnCodes.NoTouch;
            }
            if (text.Length == 0)
                return ReturnCodes.BadTouch;
            using (var sha = SHA256.Create())
                template = sha.ComputeHash(Encoding.UTF8.GetBytes(text.ToLowerInvariant()));
            image = Draw(template);
            return ReturnCodes.Ok;
        }

        /// <summary>
        /// Ridges: rings whose spacing and centre follow the template's bytes.
        /// </summary>
        private static Bitmap Draw(byte[] template)
        {
            var image = new Bitmap(160, 200);
            using (var graphics = Graphics.FromImage(image))
            using (var pen = new Pen(Color.FromArgb(60, 60, 60), 2))
            {
                graphics.Clear(Color.White);
                int x = 60 + template[0] % 40, y = 80 + template[1] % 40;
                for (int i = 0, r = 6; i < template.Length && r < 150; i++, r += 4 + template[i % template.Length] % 5)
                    graphics.DrawEllipse(pen, x - r, y - r * 5 / 4, 2 * r, 2 * r * 5 / 4);
            }
            return image;
        }

        public void Dispose() { }
    }

    public sealed class TemplateDatabase
    {
        /// <summary>
        /// The lowest score that counts as the same finger.
        /// </summary>
        public const int MatchThreshold = 80;

        private readonly object sync = new object();
        private readonly Dictionary<int, byte[]> templates = new Dictionary<int, byte[]>();

        public void Add(int id, byte[] template)
        {
            lock (sync) templates[id] = template;
        }

        public void Delete(int id)
        {
            lock (sync) templates.Remove(id);
        }

        /// <summary>
        /// The share of equal bytes, 0 to 100.
        /// </summary>
        public static int Match(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
                return 0;
            return first.Zip(second, (a, b) => a == b ? 1 : 0).Sum() * 100 / first.Length;
        }

        /// <summary>
        /// The best-scoring stored template at or above the threshold.
        /// </summary>
        public bool Identify(byte[] template, out int id)
        {
            lock (sync)
            {
                var best = templates.Select(t => new { t.Key, Score = Match(t.Value, template) })
                    .OrderByDescending(t => t.Score).FirstOrDefault();
                id = best?.Key ?? 0;
                return best != null && best.Score >= MatchThreshold;
            }
        }

        /// <summary>
        /// One template from several touches of a finger: the most common byte at each position.
        /// </summary>
        public static byte[] Merge(IList<byte[]> touches)
        {
            return Enumerable.Range(0, touches[0].Length)
                .Select(i => touches.GroupBy(t => t[i]).OrderByDescending(g => g.Count()).First().Key)
                .ToArray();
        }
    }
}
