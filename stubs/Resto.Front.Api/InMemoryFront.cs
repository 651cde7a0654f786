// STAND-IN: a plain in-memory restaurant front that hosts a plugin through the API in Api.cs. The
// example and the tests configure it (terminal, restaurant, culture, roles, users with cards and
// permissions, the current user) and drive it (menu buttons, culture and screen changes). It does
// the host's work for real: personal sessions, permission checks, notifications, and a front screen
// window that logs a user in when their card is typed into it. Its licensing always refuses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows.Forms;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.InMemory
{
    public class FrontTerminal : ITerminal
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = "Terminal";
    }

    public class FrontCurrency : ICurrency
    {
        public string IsoName { get; set; } = "RUB";
    }

    public class FrontRestaurant : IRestaurant
    {
        public string BraratroUid { get; set; } = "";
        public string Name { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public long CrmId { get; set; }
        public string LegalName { get; set; } = "";
        public FrontCurrency Currency { get; set; } = new FrontCurrency();
        ICurrency IRestaurant.Currency => Currency;
        public bool UsePersonalRoles { get; set; }
    }

    public class FrontRole : IRole
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
    }

    public class FrontUser : IUser
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Card { get; set; }
        public string Code { get; set; }
        public UserType Type { get; set; }
        public bool IsSessionOpen { get; set; }
        public bool AssignedToCurrentDepartment { get; set; } = true;
        public List<Guid> Roles { get; set; } = new List<Guid>();
        public List<string> Permissions { get; set; } = new List<string>();
    }

    internal sealed class Credentials : ICredentials
    {
        public IUser User { get; set; }
    }

    internal sealed class Screen : IScreen
    {
    }

    internal sealed class Unsubscriber : IDisposable
    {
        private readonly Action action;
        public Unsubscriber(Action action) { this.action = action; }
        public void Dispose() => action();
    }

    public class InMemoryFront : IOperationService, INotificationService, IIntegrationService, ILicensingService, IHostTerminalSettings
    {
        private readonly object sync = new object();
        private readonly Subject<Tuple<CultureInfo>> cultureChanged = new Subject<Tuple<CultureInfo>>();
        private readonly Subject<IScreen> screenChanged = new Subject<IScreen>();

        public FrontTerminal Terminal { get; set; } = new FrontTerminal();
        public FrontRestaurant Restaurant { get; set; } = new FrontRestaurant();
        public CultureInfo Culture { get; set; } = CultureInfo.GetCultureInfo("en-US");
        public string ConfigsDirectory { get; set; }
        public string Version { get; set; } = "8.0";
        public List<FrontRole> Roles { get; set; } = new List<FrontRole>();
        public List<FrontUser> Users { get; set; } = new List<FrontUser>();
        public FrontUser CurrentUser { get; set; }
        /// <summary>
        /// Where the front prints its notifications, logins and session changes.
        /// </summary>
        public TextWriter Output { get; set; } = Console.Out;
        public List<string> Notifications { get; } = new List<string>();
        public List<Tuple<string, Action<Tuple<IViewManager>>>> MenuButtons { get; } = new List<Tuple<string, Action<Tuple<IViewManager>>>>();

        /// <summary>
        /// Makes this front the host of the plugin that is created next.
        /// </summary>
        public void Install()
        {
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
            PluginContext.Licensing = this;
        }

        public void Print(string line)
        {
            lock (sync)
                Output.WriteLine(line);
        }

        public void PressButton(int index, IViewManager viewManager)
        {
            MenuButtons[index].Item2(Tuple.Create(viewManager));
        }

        public void ChangeCulture(string name)
        {
            Culture = CultureInfo.GetCultureInfo(name);
            Print("culture: " + name);
            cultureChanged.OnNext(Tuple.Create(Culture));
        }

        public void ChangeScreen(string name)
        {
            Print("screen: " + name);
            screenChanged.OnNext(new Screen());
        }

        /// <summary>
        /// Makes the user current, as a login at the front screen does, and shows the main screen.
        /// </summary>
        public void LogIn(FrontUser user)
        {
            CurrentUser = user;
            Print("login: " + user.Name);
            ChangeScreen("Main");
        }

        public FrontUser FindUser(Guid id) => Users.FirstOrDefault(u => u.Id == id);

        public ITerminal GetHostTerminal() => Terminal;
        public IRestaurant GetHostRestaurant() => Restaurant;
        public IHostTerminalSettings GetHostTerminalSettings() => this;

        public IDisposable AddButtonToPluginsMenu(string caption, Action<Tuple<IViewManager>> callback)
        {
            var button = Tuple.Create(caption, callback);
            lock (sync)
                MenuButtons.Add(button);
            Print("menu button " + MenuButtons.Count + ": " + caption.Replace("\n", " / "));
            return new Unsubscriber(() => { lock (sync) MenuButtons.Remove(button); });
        }

        public IEnumerable<IRole> GetRoles() => Roles;
        /// <summary>
        /// includeDeleted is ignored in this stub, so every user in Users comes back even for
        /// false; the real front leaves deleted users out when it is false.
        /// </summary>
        public IReadOnlyList<IUser> GetUsers(bool includeDeleted) => Users;
        public IUser GetCurrentUser() => CurrentUser ?? throw new InvalidOperationException("No user is logged in");
        public IUser GetUserById(Guid id) => FindUser(id) ?? throw new InvalidOperationException("No user " + id);

        public IReadOnlyList<IRole> GetUserRoles(IUser user)
            => FindUser(user.Id).Roles.Select(id => Roles.FirstOrDefault(r => r.Id == id)).Where(r => r != null).ToList();

        public ICredentials GetCredentials() => new Credentials { User = GetCurrentUser() };

        public void OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            var frontUser = FindUser(user.Id);
            if (frontUser.IsSessionOpen)
                throw new InvalidOperationException("The personal session of " + user.Name + " is already open");
            frontUser.IsSessionOpen = true;
            Print("session opened: " + user.Name + (role == null ? "" : " as " + role.Name) + " by " + credentials.User.Name);
        }

        public void ClosePersonalSession(ICredentials credentials, IUser user)
        {
            var frontUser = FindUser(user.Id);
            if (!frontUser.IsSessionOpen)
                throw new InvalidOperationException("The personal session of " + user.Name + " is not open");
            frontUser.IsSessionOpen = false;
            Print("session closed: " + user.Name + " by " + credentials.User.Name);
        }

        public void AddNotificationMessage(string message, string source, NotificationKind kind)
        {
            lock (sync)
                Notifications.Add(message);
            Print("notification (" + kind + ", " + source + "): " + message);
        }

        public IObservable<Tuple<CultureInfo>> CurrentCultureChanged => cultureChanged;
        public IObservable<IScreen> ScreenChanged => screenChanged;

        public string GetConfigsDirectoryPath() => ConfigsDirectory;
        public string GetApplicationVersion() => Version;

        public IPluginLicenseSlot AcquireSlot(int moduleId, Guid slotId)
            => throw new InvalidOperationException("No licence slot for module " + moduleId);
    }

    /// <summary>
    /// The front's popups: each prints its text and takes its answer from the reader, a line per
    /// popup (text; a choice's number; ok or cancel). An empty line cancels where the popup can be
    /// cancelled. The permission check answers by itself from the current user's permissions.
    /// </summary>
    public class ViewManager : IViewManager
    {
        private readonly InMemoryFront front;
        private readonly TextReader answers;

        public ViewManager(InMemoryFront front, TextReader answers)
        {
            this.front = front;
            this.answers = answers;
        }

        private string Ask(string prompt)
        {
            front.Print("popup: " + prompt);
            string answer = answers.ReadLine();
            front.Print("answer: " + (answer ?? "(none)"));
            return answer;
        }

        public int ShowChooserPopup(string title, List<string> items, int selectedIndex, ButtonWidth buttonWidth, string cancelCaption)
        {
            string text = title + string.Concat(items.Select((item, i) => "\n  " + i + ": " + item));
            return int.TryParse(Ask(text), out int choice) && choice >= 0 && choice < items.Count ? choice : -1;
        }

        public ICredentials ShowCheckPermissionPopup(string permissionCode)
        {
            var user = front.CurrentUser;
            bool granted = user != null && user.Permissions.Contains(permissionCode);
            front.Print("permission " + permissionCode + ": " + (granted ? "granted to " + user.Name : "refused"));
            return granted ? new Credentials { User = user } : null;
        }

        public void ShowErrorPopup(string message)
        {
            front.Print("error popup: " + message);
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText)
        {
            string answer = Ask(title);
            return string.IsNullOrEmpty(answer) ? null : new StringInputDialogResult(answer);
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText, bool isMultiline, int maxLength, bool capitalize, bool isPassword, bool enableBarcode, bool enableCardReader, string okCaption, string cancelCaption)
            => ShowExtendedKeyboardDialog(title, initialText);

        public string ShowKeyboard(string title, string initialText, bool isMultiline, int maxLength, bool capitalize, bool isPassword, string okCaption, string cancelCaption)
        {
            string answer = Ask(title);
            return string.IsNullOrEmpty(answer) ? null : answer;
        }

        public bool ShowOkCancelPopup(string title, string message)
            => string.Equals(Ask(title + ": " + message + " (ok/cancel)")?.Trim(), "ok", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The front screen: shows who is logged in; a card typed into it (as a card reader types it,
    /// ending with Enter) logs that card's user in.
    /// </summary>
    public class FrontScreen : Form
    {
        private readonly InMemoryFront front;
        private readonly Label userLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 16) };
        private string typed = "";

        public FrontScreen(InMemoryFront front)
        {
            this.front = front;
            Text = "Front";
            Size = new Size(480, 240);
            KeyPreview = true;
            Controls.Add(userLabel);
            ShowUser();
        }

        /// <summary>
        /// Shows the window on a thread of its own and returns it once it is on screen and active.
        /// </summary>
        public static FrontScreen Start(InMemoryFront front)
        {
            FrontScreen screen = null;
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                screen = new FrontScreen(front);
                screen.Shown += (s, e) => { screen.Activate(); shown.Set(); };
                Application.Run(screen);
            }) { IsBackground = true, Name = "Front screen" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.Wait();
            return screen;
        }

        private void ShowUser()
        {
            userLabel.Text = front.CurrentUser == null ? "Nobody is logged in" : "Logged in: " + front.CurrentUser.Name;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar != '\r' && e.KeyChar != '\n')
            {
                typed += e.KeyChar;
                return;
            }
            string card = typed;
            typed = "";
            var user = front.Users.FirstOrDefault(u => u.Card == card);
            if (user == null)
                front.Print("unknown card: " + card);
            else
                front.LogIn(user);
            ShowUser();
        }

        public void CloseScreen()
        {
            if (IsHandleCreated)
                BeginInvoke((Action)Close);
        }
    }
}
