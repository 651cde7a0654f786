/*
 * Fingerprint-based sign-in plugin for the front terminal. The constructor sets up UI language
 * tracking, the plugins-menu buttons and the scanner object, and starts fingerprint sync and shift
 * control once settings exist. Each scan raised by `ZKteko` goes to `ZKteko_Ev_FingerScaned`. That
 * handler either passes it to an open edit form, toggles a personal session for quick-turnout
 * users, or sends the matched user's card to `BRARATROInput`. Shared state sits in the static
 * `MainDataCL` and in `Plugin.Params`/`Config.Instance`. `Dispose` releases the timer, the scanner
 * and the notification subscriptions.
 */
using CyveVio;
using LicCryptolens;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Threading;
using ZKtekoAPI;
using Newtonsoft.Json.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using BioCheckNS.Конфиг_Плагина_и_Название;
using static System.Net.Mime.MediaTypeNames;

namespace BioCheckNS {
    /// <summary>
    /// Plugin entry object. The host constructs it to start the plugin and disposes it to stop it.
    /// </summary>
    [PluginLicenseModuleId(95059818)]
    public sealed class BioCheck : IFrontPlugin {

        /// <summary>
        /// Set only by the statistics callback. It becomes true only when the stats service answers
        /// "true" (any letter case).
        /// </summary>
        public static bool Deactivated = false;

        /// <summary>
        /// Receives a user's card string when a scan matches a user who is not being handled by the
        /// quick-turnout path.
        /// </summary>
        public input.BRARATROInput BRARATROInput;

        /// <summary>
        /// Non-null only while the fingerprint editing window is shown. While it is set, the scan
        /// handler sends scans to that window instead of logging anyone in.
        /// </summary>
        public EditFingersNew EditFingers;

        /// <summary>
        /// Guard flag, 0 or 1, changed with Interlocked so that only one BioCheck window can be
        /// opening at a time.
        /// </summary>
        private static int fingerprintsWindowOpened = 0;

        public BioCheck() {

            string extratext = "";
            // The license check runs only when the class's license module id attribute equals the
            // value compared here. A failure is logged and rethrown, so the plugin does not start.
            if (GetType().GetCustomAttributes(typeof(PluginLicenseModuleIdAttribute), false).Cast<PluginLicenseModuleIdAttribute>().FirstOrDefault().ModuleId == 21016318) {
                this.extratext = " ITS";
                try {
                    ITerminal terminal = PluginContext.Operations.GetHostTerminal();
                    CLicCrypto LicCrypto = new CLicCrypto();
                    TerminalInfo terminalInfo = new TerminalInfo() { TerminalID = terminal.Id, TerinalName = terminal.Name };
                    LicCrypto.ChekLic(PluginContext.Operations.GetHostRestaurant().BraratroUid, PluginContext.Operations.GetHostRestaurant().Name, 20894, terminalInfo);
                    Plugin.Log_Mess_Info(LicCrypto.OkText);
                }
                catch (Exception er) {
                    Plugin.Log_Mess_Error(er.Message);
                    throw new Exception(er.Message);
                }
            }

            // The terminal culture picks the initial message language. Only "ru-RU" switches it
            // on; any other culture leaves the default.
            IHostTerminalSettings terminalSettings = PluginContext.Operations.GetHostTerminalSettings();
            Plugin.Log_Info("Language " + terminalSettings.Culture.Name);

            if (terminalSettings.Culture.Name == "ru-RU") {
                Конфиг_Плагина_и_Название.Transl.IsRus = true;
            }

            // Keeps `Transl.IsRus` and the scanner's own language flag in step when the culture
            // changes. The subscription is pushed onto the stack that `Dispose` empties.
            subscriptions.Push(PluginContext.Notifications.CurrentCultureChanged.Subscribe(x => {
                try {
                    Plugin.Log_Info("Language changed to " + x.Item1.Name);
                    if (x.Item1.Name == "ru-RU") {
                        Конфиг_Плагина_и_Название.Transl.IsRus = true;
                    }
                    else {
                        Конфиг_Плагина_и_Название.Transl.IsRus = false;
                    }
                    if (MainDataCL.ZKteko != null) {
                        MainDataCL.ZKteko.IsRus = Конфиг_Плагина_и_Название.Transl.IsRus;
                    }
                }
                catch { }
            }));

            // Read before the scanner is created. It decides below whether sync and shift control
            // start now or wait for the setup wizard.
            bool ready = Config.Instance.Configurated;
            PluginContext.Operations.AddButtonToPluginsMenu("BioCheck", (x) => { PluginButton(x.Item1); });
            PluginContext.Operations.AddButtonToPluginsMenu("BioCheck\n" + Конфиг_Плагина_и_Название.Transl.Get("Быстрая Явка", "Quick Turnout"), (x) => { FastOpen(x.Item1); });
            // Every screen change refreshes the current user's activity for shift control. Errors
            // are swallowed so navigation is never interrupted.
            subscriptions.Push(PluginContext.Notifications.ScreenChanged.Subscribe(x => { try { КонтрольЛичныхСмен.ОбновитьАктивностьТекущегоПользователя(); } catch { } }));
            PluginContext.Operations.AddButtonToPluginsMenu("BioCheck\n" + Конфиг_Плагина_и_Название.Transl.Get("Настройка должностей", "Role filter"), (x) => { ConfigureRoleFiltersMenu(x.Item1); });

            MainDataCL.MainData = new List<UserFingers>();

            // The scanner and card-input objects must exist before scans arrive. If creating them
            // fails, the error is logged and rethrown, which aborts plugin start.
            try {
                MainDataCL.ZKteko = new ZKteko();
                MainDataCL.FastLogins = new List<UserFastLogin>();
                BRARATROInput = new input.BRARATROInput();
                MainDataCL.ZKteko.Ev_FingerScaned += ZKteko_Ev_FingerScaned;
                MainDataCL.ZKteko.IsRus = Конфиг_Плагина_и_Название.Transl.IsRus;
            }
            catch (Exception er) {
                Plugin.Log_Mess_Error(er.Message);
                throw new Exception(er.Message);
            }

            if (!ready) {
                Plugin.Log_Mess_Warn("Плагин BioCheck успешно запущен, но требует начальной настройки, зайдите в дополнения для продолжения работы", "Plugin BioCheck successfully launched, but requires initial configuration, go to add-ons to continue working");
            }
            else {

                // A password still stored in plain form is replaced by its SHA-1 hash once, and
                // the flag is saved so this is not repeated.
                if (!Plugin.Params.Hash) {
                    Config.Instance.ServerPass = BioCheckNS.Plugin.Sha1(Plugin.Params.ServerPass);
                    Config.Instance.Hash = true;
                    Config.Instance.Save();
                }
                FingersCL.LoadLocalFingers();
                FingersCL.ThreadSync.Start();
                КонтрольЛичныхСмен.Запустить();
                Plugin.Log_Mess_Info("Плагин BioCheck успешно запущен.", "Plugin BioCheck successfully launched.");
            }

            // Due time zero and a one-day period: statistics are sent right after start, then once
            // a day until `Dispose`.
            statisticsTimer = new System.Threading.Timer(_ => SendStatis(), null, TimeSpan.Zero, TimeSpan.FromDays(1));

        }
        #region Role filters

        /// <summary>
        /// Builds the count suffix for the chooser title, e.g. three selected roles give " (3)". A
        /// missing or empty list gives " (0)".
        /// </summary>
        private string GetFastOpenRoleFilterLabel() {
            List<Guid> selected = Config.Instance.FastOpenRoleFilter;
            return selected == null || selected.Count == 0
                ? " (0)"
                : $" ({selected.Count})";
        }

        private string GetControlRoleFilterLabel() {
            List<Guid> selected = Config.Instance.ControlRoleFilter;
            return selected == null || selected.Count == 0
                ? " (0)"
                : $" ({selected.Count})";
        }

        /// <summary>
        /// Lets the user pick which role list to edit: 0 is fingerprint login, 1 is attendance
        /// confirmation. -1 (cancel) leaves both unchanged.
        /// </summary>
        private void ConfigureRoleFiltersMenu(IViewManager vm) {
            int action = vm.ShowChooserPopup(
                Конфиг_Плагина_и_Название.Transl.Get("Настройка должностей", "Role settings"),
                new List<string>
                {
                    "Вход по отпечатку",
                    "Подтверждение явки"
                },
                -1,
                ButtonWidth.Wide,
                null
            );

            if (action == -1)
                return;

            if (action == 0) {
                ConfigureRoleFilter(
                    vm,
                    () => Plugin.Params.FastOpenRoleFilter,
                    value => Plugin.Params.FastOpenRoleFilter = value,
                    "Должности, отмеченные '✓', не смогут входить по отпечатку",
                    "Positions marked with '✓' will not be able to log in by fingerprint",
                    GetFastOpenRoleFilterLabel
                );
            }

            if (action == 1) {
                ConfigureRoleFilter(
                    vm,
                    () => Plugin.Params.ControlRoleFilter,
                    value => Plugin.Params.ControlRoleFilter = value,
                    $"Должности, отмеченные '✓', должны подтверждать явку\nкаждые {Plugin.Params.ТаймерНеактивности} минут",
                    "Positions marked with '✓' must confirm attendance",
                    GetControlRoleFilterLabel
                );
            }
        }

        /// <summary>
        /// Interactive toggle editor for a set of role ids. `getSelected`/`setSelected` read and
        /// write the list being edited. Every tap saves the settings at once, so closing the popup
        /// needs no extra save.
        /// </summary>
        private void ConfigureRoleFilter(
            IViewManager vm,
            Func<List<Guid>> getSelected,
            Action<List<Guid>> setSelected,
            string commentRu,
            string commentEn,
            Func<string> getLabel = null
        ) {
            // A null result from the permission popup means the permission was not granted, so the
            // editor does not open.
            if (vm.ShowCheckPermissionPopup("B_PER") == null) {
                Plugin.Log_Mess_Error(
                    "Для работы с разделом нужно наличие прав - Доступ к разделу Сотрудники",
                    "To work with the section, you need to have rights - Access to the Employees section"
                );

                return;
            }

            try {
                List<IRole> roles = PluginContext.Operations.GetRoles().ToList();
                List<Guid> selected = getSelected?.Invoke() ?? new List<Guid>();

                Plugin.Log_Mess_Info(
                    Конфиг_Плагина_и_Название.Transl.Get(commentRu, commentEn)
                );

                // Redraws the list after each tap so the check marks show the current selection.
                // The loop ends only when the chooser returns -1.
                while (true) {
                    List<string> rolesList = roles
                        .Select(role => (selected.Contains(role.Id) ? " ✓ " : "   ") + role.Name)
                        .ToList();

                    string prompt = Конфиг_Плагина_и_Название.Transl.Get("Отметьте должности", "Select positions");

                    if (getLabel != null) {
                        prompt += getLabel();
                    }

                    int idx = vm.ShowChooserPopup(
                        prompt,
                        rolesList,
                        -1,
                        ButtonWidth.Wide,
                        null
                    );

                    if (idx == -1)
                        break;

                    // Tapping a role flips it. Tapping a checked role removes its id, and tapping
                    // it again adds the id back.
                    if (idx >= 0 && idx < roles.Count) {
                        Guid roleId = roles[idx].Id;

                        if (selected.Contains(roleId)) {
                            selected.Remove(roleId);
                        }
                        else {
                            selected.Add(roleId);
                        }

                        setSelected?.Invoke(selected);
                        Plugin.Params.Save();
                    }
                }
            }
            catch (Exception er) {
                Plugin.Log_Mess_Error(er.Message);
                Plugin.Log_Error(er.StackTrace);
            }
        }

        #endregion
        #region Отладка - Статистика

        /// <summary>
        /// Collects restaurant, terminal and version details and posts them in the background.
        /// Every failure here is swallowed, so a stats error never reaches the timer thread.
        /// </summary>
        private void SendStatis() {
            try {
                IOperationService operations = PluginContext.Operations;
                CLicCrypto LicCrypto = new CLicCrypto();
                IRestaurant restaurant = operations.GetHostRestaurant();
                ITerminal terminal = operations.GetHostTerminal();
                string configsDirectory = PluginContext.Integration.GetConfigsDirectoryPath();
                bool isDemo = false;

                // A slot for the module id queried here is acquired and released at once. Success
                // marks the report as demo; an exception leaves `isDemo` false.
                try {
                    IPluginLicenseSlot slot = PluginContext.Licensing.AcquireSlot(21009108, Guid.NewGuid());
                    slot.Dispose();
                    isDemo = true;
                }
                catch { }

                string platform = LicCrypto.ПолучитьПлатформуИзПути(configsDirectory);

                StatsRequest request = new StatsRequest() {
                    CompanyName = restaurant.CompanyName,
                    CrmId = restaurant.CrmId.ToString(),
                    LegalName = restaurant.LegalName,
                    BraratroUid = restaurant.BraratroUid,
                    Version = PluginContext.Integration.GetApplicationVersion(),
                    Name = restaurant.Name,
                    TerminalID = terminal.Id.ToString(),
                    TerminalName = terminal.Name,
                    ProgrmmName = "BioCheck" + extratext,
                    ProgrmmVersion = "3.14",
                    IsDemo = isDemo,
                    Platform = platform,
                    Currency = restaurant.Currency.IsoName
                };

                // Fire-and-forget send. Its answer sets `Deactivated`, which stays false on an
                // empty reply or an error.
                _ = Task.Run(async () => {
                    try {
                        string result = await LicCrypto.SendStats(request);
                        Deactivated = !string.IsNullOrWhiteSpace(result) && result.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }
                    catch { }
                });
            }
            catch { }
        }
        #endregion
        #region Быстрая Явка

        /// <summary>
        /// Toggles the current user in the quick-turnout list: a listed user is removed, an
        /// unlisted one is added. The list is then written back and saved.
        /// </summary>
        private void FastOpen(IViewManager vm) {
            try {
                IOperationService operations = PluginContext.Operations;
                IUser User = operations.GetCurrentUser();

                List<Guid> FastUsers = Plugin.Params.FastUsers;
                if (FastUsers == null) {
                    FastUsers = new List<Guid>();
                }

                if (FastUsers.Contains(User.Id)) {
                    FastUsers.Remove(User.Id);
                    Plugin.Log_Mess_Info($"Пользователь {User.Name} УДАЛЁН из списока быстрых явок", $"User {User.Name} REMOVED from the list of quick turnouts");
                }
                else {
                    FastUsers.Add(User.Id);
                    Plugin.Log_Mess_Info($"Пользователь {User.Name} ДОБАВЛЕН в список быстрых явок", $"User {User.Name} ADDED to the list of quick turnouts");
                }
                Plugin.Params.FastUsers = FastUsers;
                Plugin.Params.Save();
            }
            catch (Exception er) {
                Plugin.Log_Mess_Error(er.Message);
                Plugin.Log_Error(er.StackTrace);
            }
        }
        #endregion
        #region Sync FingersCL

        /// <summary>
        /// Routes one scan. A true `Config.Chek_Enable()` ends handling at once. An open edit
        /// window takes the scan. A known user is checked against the role filter, then either
        /// quick-turnout toggles their session or their card is sent as a login.
        /// </summary>
        private void ZKteko_Ev_FingerScaned(object sender, FingeArgs e) {
            IOperationService operations = PluginContext.Operations;

            try {
                if (Config.Chek_Enable()) {
                    return;
                }

                // Volatile reads pair with the writes in `Добавить_отпечатки`, since scans arrive
                // on another thread than the window code.
                EditFingersNew EditFingersForm = Volatile.Read(ref EditFingers);
                if (EditFingersForm != null) {
                    EditUserNew EditUserForm = Volatile.Read(ref EditFingersForm.EditUser);
                    if (EditUserForm != null) {
                        EditUserForm.FingerScan(e);
                    }
                    // While the edit window is open, no login happens, even when no user form is
                    // inside it.
                    return;
                }

                if (e.UserID != Guid.Empty) {
                    List<Guid> FastUsers = Plugin.Params.FastUsers;
                    IUser user = operations.GetUserById(e.UserID);
                    IReadOnlyList<IRole> userRoles = operations.GetUserRoles(user);

                    if (userRoles != null) {
                        // If any of the user's roles is in the filter, the scan is refused; a filter
                        // never set blocks no one.
                        bool hasBlockedRole = userRoles.Any(r => Config.Instance.FastOpenRoleFilter?.Contains(r.Id) == true);

                        if (hasBlockedRole) {
                            // The user's first role supplies the name shown in the warning.
                            IRole blockedRole = userRoles.FirstOrDefault();
                            Plugin.Log_Mess_Warn(
                                string.Format(Конфиг_Плагина_и_Название.Transl.Get(
                                    "Отпечаток найден, но заблокирован для роли {0}",
                                    "Fingerprint found, but blocked for role {0}"
                                ), blockedRole.Name)
                            );
                            return;
                        }
                    }

                    string UserName = "Cотрудник";
                    if (user.Type == UserType.Guest) {
                        UserName = "Гость";
                    }

                    // Quick-turnout users toggle their personal session, with at most one toggle
                    // per 60 seconds. Example: a shift opened at 12:00:00, a scan at 12:00:30 (30
                    // s) goes on to card login, and a scan at 12:01:05 closes the shift.
                    if (FastUsers != null && FastUsers.Contains(user.Id)) {
                        UserFastLogin userFastLogin = MainDataCL.FastLogins.FirstOrDefault(u => u.UserID == e.UserID);
                        if (userFastLogin == null) {
                            // New entries get a timestamp one day in the past, so the user's first
                            // scan always passes the 60-second check.
                            userFastLogin = new UserFastLogin() { DateTime = System.DateTime.Now.AddDays(-1), UserID = user.Id };
                            MainDataCL.FastLogins.Add(userFastLogin);
                        }

                        if ((System.DateTime.Now - userFastLogin.DateTime).TotalSeconds > 60) {
                            if (user.IsSessionOpen) {
                                operations.ClosePersonalSession(operations.GetCredentials(), user);
                                userFastLogin.DateTime = System.DateTime.Now;
                                Plugin.Log_Mess_Info($"Смена {user.Name} ЗАКРЫТА\nДля входа повторно приложите палец", $"Session {user.Name} CLOSED\n To enter, re-attach your finger");
                                return;
                            }
                            else if (operations.GetHostRestaurant().UsePersonalRoles) {
                                // A role whose name contains "*" is preferred; otherwise the first
                                // role is used, and with no roles the session opens without one.
                                IRole role = userRoles?.FirstOrDefault(r => r.Name.Contains("*")) ?? userRoles?.FirstOrDefault();
                                operations.OpenPersonalSession(operations.GetCredentials(), role, user);
                                userFastLogin.DateTime = System.DateTime.Now;
                                Plugin.Log_Mess_Info($"Смена {user.Name} ОТКРЫТА {role?.Name}\nДля входа повторно приложите палец", $"Session {user.Name} OPEN {role?.Name}\n To log in, re-attach your finger");
                                return;
                            }
                            else {
                                operations.OpenPersonalSession(operations.GetCredentials(), null, user);
                                userFastLogin.DateTime = System.DateTime.Now;
                                Plugin.Log_Mess_Info($"Смена {user.Name} ОТКРЫТА\nДля входа повторно приложите палец", $"Session {user.Name} OPEN\n To log in, re-attach your finger");
                                return;
                            }
                        }
                    }

                    // Reached by users who are not on the quick-turnout list, and by quick-turnout
                    // users within 60 seconds of their last toggle.
                    Plugin.Log_Mess_Info($"Найден {UserName} по отпечатку {user.Name}", $"A fingerprint {user.Type} was found {user.Name}");
                    Plugin.Log_Info("Катаем карту " + user.Card);
                    // Marks this user as unlocked by fingerprint for shift control before the card
                    // login is sent.
                    КонтрольЛичныхСмен.УстановитьПользователяРазблокированногоПоОтпечатку(user.Id);
                    // An empty string from `Send` means success. Any other text is shown as an
                    // error.
                    string err = BRARATROInput.Send(user.Card);
                    if (err != "") {
                        Plugin.Log_Mess_Error(err);
                    }
                }
                else {
                    // Without a matched user, the scanner's own text is shown with the current
                    // time.
                    Plugin.Log_Mess_Error(System.DateTime.Now.ToString("HH:mm:ss: ") + e.UserText);
                }
            }
            catch (Exception ex) {
                Plugin.Log_Mess_Error(ex.Message);
            }
        }

        #endregion
        #region Method

        /// <summary>
        /// A second click while a window is still opening or open returns at once. The flag is
        /// cleared in finally, even when opening throws.
        /// </summary>
        private void PluginButton(IViewManager vm) {
            if (Interlocked.CompareExchange(ref fingerprintsWindowOpened, 1, 0) != 0) {
                return;
            }

            try {
                OpenPluginWindow(vm, BraratroWindowHost.CaptureOwner());
            } catch (Exception e) {
                Plugin.Log_Error(e.ToString());
                vm.ShowErrorPopup(
                    Конфиг_Плагина_и_Название.Transl.Get(
                        $"Не удалось открыть окно BioCheck: {e.Message}",
                        $"Could not open the BioCheck window: {e.Message}"
                    )
                );
            } finally {
                Volatile.Write(ref fingerprintsWindowOpened, 0);
            }
        }

        /// <summary>
        /// Runs a three-step wizard (server path, login, password) when the plugin is not
        /// configured. Cancelling any step leaves it unconfigured. Once configured, it checks
        /// permissions and opens the fingerprint window.
        /// </summary>
        private void OpenPluginWindow(IViewManager vm, IWin32Window owner) {
            bool ready = Config.Instance.Configurated;
            if (!ready) {
                Plugin.Log_Info(Конфиг_Плагина_и_Название.Transl.Get("Для старта работы необходимо вести параметры подключения к braratro Server (RMS или Chain) где будут храниться отпечатки пальцев", "To start work, it is necessary to maintain connection parameters to the braratro Server (RMS or Chain) where fingerprints will be stored"));
                IInputDialogResult inputDialogResult;
                inputDialogResult = vm.ShowExtendedKeyboardDialog(Конфиг_Плагина_и_Название.Transl.Get("Для старта работы необходимо вести параметры подключения к braratro Server (RMS или Chain) где будут храниться отпечатки пальцев\n\t (1 этап из 3) - Введите Путь до сервера", "To start work, it is necessary to maintain the connection parameters to the braratro Server (RMS or Chain) where the fingerprints will be stored \n\t (stage 1 of 3) - Enter the Path to the server"), Config.Instance.ServerURI);
                if (inputDialogResult == null) {
                    Plugin.Log_Mess_Error("Вы отмени ввод параметров, настройка не завершена", "You cancel the input of the parameters, the setup is not completed");
                    return;
                }
                string Serverpath = (inputDialogResult as StringInputDialogResult).Result;

                inputDialogResult = vm.ShowExtendedKeyboardDialog(Конфиг_Плагина_и_Название.Transl.Get("(2 этап из 3) - Введите Логин пользователя", "(Stage 2 of 3) - Enter the user's username"), Config.Instance.ServerLogin);
                if (inputDialogResult == null) {
                    Plugin.Log_Mess_Error("Вы отмени ввод параметров, настройка не завершена", "You cancel the input of the parameters, the setup is not completed");
                    return;
                }
                string ServerLogin = (inputDialogResult as StringInputDialogResult).Result;

                inputDialogResult = vm.ShowExtendedKeyboardDialog(Конфиг_Плагина_и_Название.Transl.Get("(3 этап из 3) - Введите Пароль пользователя", "(Stage 3 of 3) - Enter the user's Password"), Config.Instance.ServerPass, false, 200, false, true, false, false, null, null);
                if (inputDialogResult == null) {
                    Plugin.Log_Mess_Error("Вы отмени ввод параметров, настройка не завершена", "You cancel the input of the parameters, the setup is not completed");
                    return;
                }
                string ServerPass = (inputDialogResult as StringInputDialogResult).Result;

                Plugin.Log_Info("Параметры введены, идёт проверка подключения");
                // The entered values, including the plain password, are saved before the
                // connection is tried. A failure below leaves them saved with `Configurated` still
                // false.
                Config.Instance.ServerURI = Serverpath;
                Config.Instance.ServerLogin = ServerLogin;
                Config.Instance.ServerPass = ServerPass;
                Config.Instance.Save();

                try {
                    MainDataCL.TelveLor = new TelveLor(Serverpath, ServerLogin, ServerPass);
                    Plugin.Log_Mess_Info("Настройка успешно завершена, можно приступать к работе.", "The setup has been completed successfully, you can start working.");
                    Config.Instance.Configurated = true;
                    // Only after `TelveLor` is created without error is the password replaced by
                    // its SHA-1 hash. Then sync and shift control start, as they do in the
                    // constructor.
                    Config.Instance.ServerPass = BioCheckNS.Plugin.Sha1(ServerPass);
                    Config.Instance.Hash = true;
                    ready = true;
                    Config.Instance.Save();

                    FingersCL.LoadLocalFingers();
                    FingersCL.ThreadSync.Start();
                    КонтрольЛичныхСмен.Запустить();
                }
                catch (Exception e) {
                    Plugin.Log_Mess_Error("Настройка не завершена:" + e.Message, "Setup is not completed:" + e.Message);
                }
            }

            if (ready) {
                if (Config.Chek_Enable()) {
                    return;
                }
                if (vm.ShowCheckPermissionPopup("B_PER") == null) {
                    Plugin.Log_Mess_Error("Для работы с разделом нужно наличие прав - Доступ к разделу Сотрудники", "To work with the section, you need to have rights - Access to the Employees section");
                    return;
                }

                Добавить_отпечатки(vm, BraratroWindowHost.CaptureOwner(owner));
            }
        }

        /// <summary>
        /// Pauses background sync for the life of the window and restores the earlier state in
        /// finally. It creates `TelveLor` from saved settings if needed, syncs fingerprints once,
        /// then shows the edit window.
        /// </summary>
        private void Добавить_отпечатки(IViewManager vm, IWin32Window owner) {
            bool threadWasRunning = FingersCL.ThreadControl;
            FingersCL.ThreadControl = false;

            try {
                try {
                    if (MainDataCL.TelveLor == null) {
                        MainDataCL.TelveLor = new TelveLor(Plugin.Params.ServerURI, Plugin.Params.ServerLogin, Plugin.Params.ServerPass, Plugin.Params.Hash);
                    }
                }
                catch (Exception e) {
                    vm.ShowErrorPopup(
                        Конфиг_Плагина_и_Название.Transl.Get(
                            $"Для управления отпечатками нужна связи с сервером braratro: \n{e.Message}",
                            $"To manage fingerprints, you need to communicate with the braratro server: {e.Message}"
                        )
                    );
                    Plugin.Log_Mess_Error(
                        $"Для управления отпечатками нужна связь с сервером braratro: {e.Message}",
                        $"To manage fingerprints, you need to communicate with the braratro server: {e.Message}"
                    );
                    return;
                }

                try {
                    // A one-off sync before showing the window. An error here shows a popup and
                    // skips the window.
                    FingersCL.SyncFingers(false);
                }
                catch (Exception e) {
                    vm.ShowErrorPopup(
                        Конфиг_Плагина_и_Название.Transl.Get(
                            $"Ошибка синхронизации отпечатков: \n{e.Message}",
                            $"Fingerprint synchronization error: {e.Message}"
                        )
                    );
                    Plugin.Log_Mess_Error(
                        $"Ошибка синхронизации отпечатков: {e.Message}",
                        $"Fingerprint synchronization error: {e.Message}"
                    );
                    return;
                }

                // The callback publishes the form so the scan handler can reach it. The finally
                // clears it again when the window closes or an error occurs.
                BraratroWindowHost.Show(vm, owner, form => Volatile.Write(ref EditFingers, form));
            } finally {
                Volatile.Write(ref EditFingers, null);
                FingersCL.ThreadControl = threadWasRunning;
            }
        }

        #endregion

        #region IDisposable

        private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();
        private readonly System.Threading.Timer statisticsTimer;
        private string extratext = "";

        /// <summary>
        /// The timer is stopped first so no statistics run during teardown. Remoting exceptions
        /// while detaching the scanner or disposing subscriptions are ignored so the rest of the
        /// teardown still runs.
        /// </summary>
        public void Dispose() {
            statisticsTimer.Dispose();
            КонтрольЛичныхСмен.Остановить();

            if (MainDataCL.ZKteko != null) {
                try {
                    MainDataCL.ZKteko.Ev_FingerScaned -= ZKteko_Ev_FingerScaned;
                } catch (System.Runtime.Remoting.RemotingException) {
                }

                try {
                    MainDataCL.ZKteko.Close();
                } catch (System.Runtime.Remoting.RemotingException) {
                }
            }

            // Subscriptions are disposed in reverse order of creation, because the stack pops the
            // newest first.
            while (subscriptions.Any()) {
                var subscription = subscriptions.Pop();
                try {
                    subscription.Dispose();
                } catch (System.Runtime.Remoting.RemotingException) {
                }
            }

            Plugin.Log_Mess_Info("Плагин BioCheck успешно остановлен.", "Plugin BioCheck successfully stopped.");
        }

        #endregion
    }

    /// <summary>
    /// Time of a user's last quick-turnout session toggle, used for the 60-second limit.
    /// </summary>
    public class UserFastLogin {
        public Guid UserID { get; set; }

        public DateTime DateTime { get; set; }
    }

    /// <summary>
    /// Static state shared by the plugin: the scanner, the server client, loaded fingerprints and
    /// the quick-turnout timestamps.
    /// </summary>
    public static class MainDataCL {
        public static List<UserFastLogin> FastLogins;

        public static TelveLor TelveLor;

        public static List<UserFingers> MainData;

        public static ZKteko ZKteko;

        /// <summary>
        /// Users who can be matched by fingerprint. These are regular and ExternalIass users
        /// assigned to the current department whose card is longer than three characters ("1234"
        /// passes, "123" does not). Guests are added when `GuestEnable` is set, with no department
        /// check.
        /// </summary>
        public static IReadOnlyList<IUser> LocalUsers() {
            IReadOnlyList<IUser> iUsers = PluginContext.Operations.GetUsers(false);
            List<IUser> users = iUsers
                .Where(u => (u.Type == UserType.Regular || u.Type == UserType.ExternalIass) &&
                            u.Card != null && u.Card.Length > 3 &&
                            u.AssignedToCurrentDepartment)
                .ToList();

            if (Plugin.Params.GuestEnable) {
                var guests = iUsers
                    .Where(u => u.Type == UserType.Guest && u.Card != null && u.Card.Length > 3)
                    .ToList();
                users.AddRange(guests);
            }

            return users;
        }
    }
}
