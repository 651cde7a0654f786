using Reader;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace ZKtekoAPI
{
    /// <summary>
    /// One finger touch as the reader wrapper reports it.
    /// </summary>
    public class FingeArgs : EventArgs
    {
        /// <summary>
        /// The employee the touch identified or enrolled; Guid.Empty when none.
        /// </summary>
        public Guid UserID { get; set; }
        public string UserText { get; set; }
        /// <summary>
        /// The enrolled template as text, set only when an enrolment completes.
        /// </summary>
        public string Hash { get; set; }
        public Bitmap Bmp { get; set; }
        /// <summary>
        /// The reader's return code; 0 for a good touch.
        /// </summary>
        public int Ret { get; set; }
    }

    public delegate void FingerScanedHandler(object sender, FingeArgs e);

    /// <summary>
    /// The fingerprint reader: identifies each touch against the reader's database of enrolled
    /// employees, or, in register mode, enrols one finger from three touches.
    /// </summary>
    public class ZKteko
    {
        private const int ScansToRegister = 3;

        public event FingerScanedHandler Ev_FingerScaned;

        public bool IsRus;

        private readonly object sync = new object();
        private readonly FingerprintDevice device;
        private readonly TemplateDatabase database = new TemplateDatabase();
        private readonly Dictionary<int, Guid> owners = new Dictionary<int, Guid>();
        private readonly List<byte[]> registerTouches = new List<byte[]>();
        private bool running = true;
        private int nextId = 1;
        private bool registering;
        private Guid registerUser;

        /// <summary>
        /// Opens the reader (throws when there is none) and starts watching it.
        /// </summary>
        public ZKteko()
        {
            device = FingerprintDevice.Open();
            new Thread(Watch) { IsBackground = true, Name = "ZKteko" }.Start();
        }

        private string Text(string rus, string eng) => IsRus ? rus : eng;

        private void Watch()
        {
            while (true)
            {
                int ret;
                byte[] template;
                Bitmap image;
                // Close waits for a capture in progress, not for the handlers, which may be
                // waiting on the thread that closes the reader.
                lock (device)
                {
                    if (!running)
                        return;
                    ret = device.Capture(out template, out image);
                }
                if (ret == ReturnCodes.NoTouch)
                {
                    Thread.Sleep(100);
                    continue;
                }
                FingeArgs args = ret == ReturnCodes.Ok
                    ? Touch(template, image)
                    : new FingeArgs { Ret = ret, UserText = Text("Плохое касание, приложите палец ещё раз", "Bad touch, place your finger again") };
                try
                {
                    Ev_FingerScaned?.Invoke(this, args);
                }
                catch
                {
                    // A failing handler must not stop the reader.
                }
            }
        }

        private FingeArgs Touch(byte[] template, Bitmap image)
        {
            lock (sync)
            {
                if (!registering)
                {
                    if (database.Identify(template, out int id))
                        return new FingeArgs { Bmp = image, UserID = owners[id] };
                    return new FingeArgs { Bmp = image, UserID = Guid.Empty, UserText = Text("Отпечаток не найден", "Fingerprint not found") };
                }

                if (registerTouches.Count > 0 && TemplateDatabase.Match(registerTouches[0], template) < TemplateDatabase.MatchThreshold)
                {
                    registerTouches.Clear();
                    return new FingeArgs { Bmp = image, Ret = -1, UserText = Text(
                        $"Палец не совпадает с предыдущими, регистрация начата заново: приложите палец {ScansToRegister} раза",
                        $"The finger does not match the earlier touches, enrolment started again: place your finger {ScansToRegister} times") };
                }

                registerTouches.Add(template);
                int left = ScansToRegister - registerTouches.Count;
                if (left > 0)
                    return new FingeArgs { Bmp = image, UserText = Text($"Осталось {left}", $"Left {left}") };

                byte[] merged = TemplateDatabase.Merge(registerTouches);
                Guid user = registerUser;
                Add(merged, user);
                Stopregister();
                return new FingeArgs { Bmp = image, UserID = user, Hash = Convert.ToBase64String(merged), UserText = Text("Отпечаток зарегистрирован", "Fingerprint enrolled") };
            }
        }

        private void Add(byte[] template, Guid userId)
        {
            int id = nextId++;
            database.Add(id, template);
            owners[id] = userId;
        }

        /// <summary>
        /// The next three touches of one finger enrol it for this employee.
        /// </summary>
        public void Register(string name, Guid userId)
        {
            lock (sync)
            {
                registering = true;
                registerUser = userId;
                registerTouches.Clear();
            }
        }

        public void Stopregister()
        {
            lock (sync)
            {
                registering = false;
                registerTouches.Clear();
            }
        }

        /// <summary>
        /// Puts a stored template (as text) into the reader's database for this employee.
        /// </summary>
        public void AddFingerToDB(string name, string hash, Guid userId)
        {
            byte[] template = Convert.FromBase64String(hash);
            lock (sync)
                Add(template, userId);
        }

        /// <summary>
        /// Removes every template of this employee from the reader's database.
        /// </summary>
        public void DelFinger(Guid userId)
        {
            lock (sync)
            {
                foreach (int id in owners.Where(o => o.Value == userId).Select(o => o.Key).ToList())
                {
                    database.Delete(id);
                    owners.Remove(id);
                }
            }
        }

        /// <summary>
        /// Stops watching and closes the reader; a touch already taken still reaches the handlers.
        /// </summary>
        public void Close()
        {
            lock (device)
            {
                running = false;
                device.Dispose();
            }
        }
    }
}
