/*
 * Builds, for each test, an in-memory front with three employees holding distinct cards, and
 * resets the plugin's shared static settings and data to what a fresh process has. Tests then
 * start BioCheck against that front, press its menu buttons on an STA thread with scripted popup
 * answers, write or read local print files, and poll for notifications. The constructor must
 * finish before Start, because BioCheck is built against the already installed front and the reset
 * Config.Instance. Dispose stops the plugin and closes any front screen, so the next host begins
 * clean. Prints enrols hashes on a separate reader, and Ui drives WinForms controls through their
 * protected event methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BioCheckNS;
using BioCheckNS.Конфиг_Плагина_и_Название;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.InMemory;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The in-memory front with three employees, the stand-in servers and reader, and the plugin's
    /// static state as a fresh process has it. The background sync thread is replaced by one that
    /// does nothing, since a process can start it once only.
    /// </summary>
    public sealed class FrontHost : IDisposable
    {
        public readonly InMemoryFront Front;
        public readonly TouchFolder Touches;
        /// <summary>
        /// Each host gets its own configs folder under the temp path, named from a new GUID, so one
        /// test's local print files never reach another test.
        /// </summary>
        public readonly string Configs = Path.Combine(Path.GetTempPath(), "configs-" + Guid.NewGuid().ToString("N"));
        public readonly FrontRole Manager = new FrontRole { Name = "Manager" };
        public readonly FrontRole Cook = new FrontRole { Name = "Cook*" };
        public readonly FrontRole Waiter = new FrontRole { Name = "Waiter" };
        public readonly FrontUser Mila, Anna, Boris;
        public BioCheck Plugin;
        private FrontScreen screen;

        public FrontHost(bool configured = true)
        {
            // Reading StandInServers.Host makes its getter run before anything below needs
            // StandInServers.Url; the value itself is discarded.
            _ = StandInServers.Host;
            Touches = new TouchFolder();
            Directory.CreateDirectory(Configs);
            // A six-character suffix from a new GUID makes the employee names and the installation
            // id unique to this host, for example "Mila 3f2a1b".
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            // Only Mila gets "B_PER". Tests rely on Anna and Boris lacking it, so that the setup
            // editor and the role filters refuse them.
            Mila = User("Mila " + suffix, Manager, "B_PER");
            Anna = User("Anna " + suffix, Cook);
            Boris = User("Boris " + suffix, Waiter);
            Front = new InMemoryFront
            {
                ConfigsDirectory = Configs,
                Roles = new List<FrontRole> { Manager, Cook, Waiter },
                Users = new List<FrontUser> { Mila, Anna, Boris },
                CurrentUser = Mila,
                Output = TextWriter.Null
            };
            Front.Restaurant.UsePersonalRoles = true;
            Front.Restaurant.BraratroUid = "installation-" + suffix;
            Front.Install();

            // Copies every public writable property of a new Config onto the shared
            // Config.Instance. Role filters, fast users and timers left by an earlier test are
            // reset without replacing the instance the plugin reads.
            var fresh = new Config();
            foreach (var property in typeof(Config).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
                property.SetValue(Config.Instance, property.GetValue(fresh));
            if (configured)
            {
                Config.Instance.Configurated = true;
                // The configured case stores the password as its SHA-1 hash with Hash set, which
                // is the form the first-run setup saves it in.
                Config.Instance.ServerURI = StandInServers.Url;
                Config.Instance.ServerLogin = "admin";
                Config.Instance.ServerPass = BioCheckNS.Plugin.Sha1("resto#test");
                Config.Instance.Hash = true;
            }
            // Saving writes the reset settings to the file SavedConfig reads, so a test sees only
            // the changes it made itself.
            Config.Instance.Save();
            MainDataCL.TelveLor = null;
            MainDataCL.MainData = null;
            Transl.IsRus = false;
            BioCheck.Deactivated = false;
            // An unstarted thread that does nothing takes the sync thread's place. Tests read its
            // ThreadState to learn whether the plugin tried to start it.
            FingersCL.ThreadSync = new Thread(() => { });
            FingersCL.ThreadControl = true;
        }

        /// <summary>
        /// This counter is shared by all hosts in the process. Interlocked.Increment gives every
        /// employee a distinct card number, for example 10001, 10002 and 10003 for the first host.
        /// </summary>
        private static int cards = 10000;

        /// <summary>
        /// Code is the first letter of the name, for example "M" for Mila.
        /// </summary>
        private static FrontUser User(string name, FrontRole role, params string[] permissions) => new FrontUser
        {
            Name = name,
            Card = Interlocked.Increment(ref cards).ToString(),
            Code = name.Substring(0, 1),
            Type = UserType.Regular,
            Roles = new List<Guid> { role.Id },
            Permissions = permissions.ToList()
        };

        public BioCheck Start()
        {
            Plugin = new BioCheck();
            return Plugin;
        }

        public void ShowFrontScreen() => screen = FrontScreen.Start(Front);

        /// <summary>
        /// The answers are joined with newlines, so each one is read in order as the reply to one
        /// popup.
        /// </summary>
        public ViewManager Answers(params string[] lines) => new ViewManager(Front, new StringReader(string.Join("\n", lines)));

        /// <summary>
        /// Presses a plugin menu button as the front does, on a UI thread of its own, and waits for
        /// it when asked to.
        /// </summary>
        public Thread Press(int index, bool wait, params string[] answers)
        {
            var viewManager = Answers(answers);
            // The thread is a background thread, so a button that never returns does not keep the
            // test process alive.
            var thread = new Thread(() => Front.PressButton(index, viewManager)) { IsBackground = true };
            // The thread uses a single-threaded apartment, which WinForms windows opened by the
            // button handler require.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // When wait is true, the method fails after 30 seconds. Otherwise the caller receives
            // the thread and can join it later.
            if (wait)
                Assert.True(thread.Join(TimeSpan.FromSeconds(30)), "the button did not return");
            return thread;
        }

        /// <summary>
        /// The path is built with a backslash, the separator the plugin's fingers folder uses under
        /// Configs.
        /// </summary>
        public string FingersFolder => Configs + @"\Fingers";

        public string LocalFile(FrontUser user) => Path.Combine(FingersFolder, user.Id + ".json");

        /// <summary>
        /// Writes the employee's local prints file as the plugin keeps it.
        /// </summary>
        public void WriteLocalPrints(FrontUser user, DateTime modified, params string[] hashes)
        {
            Directory.CreateDirectory(FingersFolder);
            File.WriteAllText(LocalFile(user), JsonConvert.SerializeObject(new UserFingers
            {
                UserID = user.Id,
                Username = user.Name,
                FingerHash = hashes.ToList(),
                FingerCount = hashes.Length.ToString(),
                NewsID = Guid.NewGuid(),
                Modified = modified
            }));
        }

        /// <summary>
        /// The settings as saved beside BioCheckNS.dll.
        /// </summary>
        public static Config SavedConfig() => JsonConvert.DeserializeObject<Config>(File.ReadAllText(
            Path.Combine(Path.GetDirectoryName(typeof(Config).Assembly.Location), "BioCheckConfig.json")));

        public UserFingers ReadLocalPrints(FrontUser user) => JsonConvert.DeserializeObject<UserFingers>(File.ReadAllText(LocalFile(user)));

        /// <summary>
        /// An ArgumentException from copying the notifications counts as not yet notified, so a
        /// caller polling through Eventually just tries again.
        /// </summary>
        public bool Notified(string part)
        {
            try
            {
                return Front.Notifications.ToArray().Any(n => n.Contains(part));
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the condition every 50 ms for up to 15 seconds. After that, the assertion fails
        /// with a message naming what was awaited.
        /// </summary>
        public static void Eventually(Func<bool> condition, string what)
        {
            var until = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        public void WaitNotified(string part) => Eventually(() => Notified(part), "notification '" + part + "'");

        /// <summary>
        /// Dispose is idempotent toward the plugin: a test that disposed Plugin itself sets it to
        /// null. Deactivated is static, so it is cleared here for the next host.
        /// </summary>
        public void Dispose()
        {
            Plugin?.Dispose();
            screen?.CloseScreen();
            BioCheck.Deactivated = false;
        }
    }

    /// <summary>
    /// Prints as the reader enrols them, taken on a reader of their own.
    /// </summary>
    public static class Prints
    {
        /// <summary>
        /// Touches the same finger three times on a fresh CollectingReader with a registered user.
        /// The hash from the third touch is the enrolled print that tests write into local files.
        /// </summary>
        public static string Enrol(string finger)
        {
            using (var reader = new CollectingReader())
            {
                var id = Guid.NewGuid();
                reader.Reader.Register("someone", id);
                reader.Touch(finger);
                reader.Touch(finger);
                return reader.Touch(finger).Hash;
            }
        }
    }

    /// <summary>
    /// Works a form as a user does, on its own thread.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Reads a field, public or private, by reflection, so tests can reach a form's controls.
        /// </summary>
        public static T Field<T>(object owner, string name)
            => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

        public static void On(Control control, Action action) => control.Invoke(action);

        /// <summary>
        /// Invoke runs the function on the control's UI thread and waits for its result.
        /// </summary>
        public static T On<T>(Control control, Func<T> function) => (T)control.Invoke(function);

        /// <summary>
        /// Calls Control's protected On* method with the given arguments, as if the event had come
        /// from the user.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs args)
            => typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });

        /// <summary>
        /// A click that may open a modal window, so it does not wait for the handler.
        /// </summary>
        public static void Click(Control control) => control.BeginInvoke((Action)(() => Raise(control, "OnClick", EventArgs.Empty)));

        /// <summary>
        /// Raises mouse-down and then mouse-up at the point. Both run synchronously on the UI
        /// thread, with no click delay between them.
        /// </summary>
        public static void Tap(Control control, System.Drawing.Point point)
        {
            On(control, () =>
            {
                Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
                Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            });
        }
    }
}
