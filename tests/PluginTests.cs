/*
 * Each test builds a FrontHost, optionally writes local prints or edits Config, and starts
 * BioCheck. It then drives the plugin by pressing menu buttons with scripted answers or by
 * touching the reader. Afterwards it waits for notifications and checks the front's current user,
 * open sessions and saved settings. Press indexes 0, 1 and 2 are the setup, Quick Turnout and Role
 * filter buttons, in the order the start adds them. Prints are enrolled before the host is built,
 * so each stored hash matches what the reader produces for the same finger name.
 */
using System;
using System.IO;
using System.Linq;
using BioCheckNS;
using BioCheckNS.Конфиг_Плагина_и_Название;
using Newtonsoft.Json;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The front plugin's jobs, through the plugin as the in-memory front loads it.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void UnconfiguredStartWarnsAndAddsTheThreeButtonsAndStops()
        {
            using (var host = new FrontHost(configured: false))
            {
                host.Start();
                Assert.True(host.Notified("requires initial configuration"));
                // The button titles contain a newline, and their order fixes the indexes that
                // Press uses.
                Assert.Equal(new[] { "BioCheck", "BioCheck\nQuick Turnout", "BioCheck\nRole filter" }, host.Front.MenuButtons.Select(b => b.Item1));
                // Without configuration, the plugin never starts the sync thread.
                Assert.Equal(System.Threading.ThreadState.Unstarted, FingersCL.ThreadSync.ThreadState);
                // Setting Plugin to null after disposing keeps the host's Dispose from disposing
                // it a second time.
                host.Plugin.Dispose();
                host.Plugin = null;
                Assert.True(host.Notified("successfully stopped"));
            }
        }

        [Fact]
        public void FirstRunSetupTakesThreePopupsAndKeepsTheHashedPassword()
        {
            using (var host = new FrontHost(configured: false))
            {
                host.Start();
                host.Front.CurrentUser = host.Anna;
                // The three answers are the server URL, the login and the password. A wrong
                // password leaves the plugin unconfigured.
                host.Press(0, true, StandInServers.Url, "admin", "wrong");
                Assert.False(Config.Instance.Configurated);
                Assert.True(host.Notified("Setup is not completed"));

                host.Press(0, true, StandInServers.Url, "admin", "resto#test");
                Assert.True(host.Notified("The setup has been completed successfully"));
                var saved = FrontHost.SavedConfig();
                Assert.True(saved.Configurated);
                Assert.True(saved.Hash);
                Assert.Equal(StandInServers.Url, saved.ServerURI);
                Assert.Equal(BioCheckNS.Plugin.Sha1("resto#test"), saved.ServerPass);
                // A successful setup starts the sync thread, so it is no longer Unstarted.
                Assert.NotEqual(System.Threading.ThreadState.Unstarted, FingersCL.ThreadSync.ThreadState);
                // Anna lacks the permission, so the editor stays closed.
                Assert.True(host.Notified("you need to have rights"));
            }
        }

        [Fact]
        public void ConfiguredStartLoadsLocalPrintsAndAScanLogsTheEmployeeInWithTheirCard()
        {
            string hash = Prints.Enrol("anna right index");
            using (var host = new FrontHost())
            {
                // The print is written before Start, so the plugin loads it into MainData at
                // startup.
                host.WriteLocalPrints(host.Anna, DateTime.Now, hash);
                host.Start();
                host.ShowFrontScreen();
                Assert.Equal(host.Anna.Name, MainDataCL.MainData.Single().Username);
                Assert.Equal("Cook*", MainDataCL.MainData.Single().UserRole);

                host.Touches.Touch("anna right index");
                // A matching scan switches the front's current user to Anna, the owner of the
                // card.
                FrontHost.Eventually(() => host.Front.CurrentUser == host.Anna, "Anna logged in by her card");
                Assert.True(host.Notified("A fingerprint Regular was found " + host.Anna.Name));

                host.Touches.Touch("somebody else");
                host.WaitNotified("Fingerprint not found");
            }
        }

        [Fact]
        public void BlockedRoleIsRefused()
        {
            string hash = Prints.Enrol("anna right index");
            using (var host = new FrontHost())
            {
                host.WriteLocalPrints(host.Anna, DateTime.Now, hash);
                // The Cook role is added before Start. A scan by Anna is then refused, and Mila
                // stays logged in.
                Config.Instance.FastOpenRoleFilter.Add(host.Cook.Id);
                host.Start();
                host.Touches.Touch("anna right index");
                host.WaitNotified("Fingerprint found, but blocked for role Cook*");
                Assert.False(host.Notified("was found"));
                Assert.Equal(host.Mila, host.Front.CurrentUser);

                // A filter never set, as a settings file may hold it, blocks no one.
                Config.Instance.FastOpenRoleFilter = null;
                host.Touches.Touch("anna right index");
                host.WaitNotified("A fingerprint Regular was found " + host.Anna.Name);
            }
        }

        [Fact]
        public void QuickTurnoutScanOpensThenClosesTheSessionAndASecondScanWithinAMinuteLogsIn()
        {
            string hash = Prints.Enrol("anna right index");
            using (var host = new FrontHost())
            {
                host.WriteLocalPrints(host.Anna, DateTime.Now, hash);
                host.Start();
                host.Front.CurrentUser = host.Anna;
                // Pressing Quick Turnout as Anna adds her to FastUsers. The same press later
                // removes her again.
                host.Press(1, true);
                Assert.Equal(new[] { host.Anna.Id }, Config.Instance.FastUsers);
                host.Front.CurrentUser = host.Mila;

                host.Touches.Touch("anna right index");
                host.WaitNotified("Session " + host.Anna.Name + " OPEN Cook*");
                Assert.True(host.Anna.IsSessionOpen);

                // A second scan within the minute logs Anna in instead of closing her session.
                host.Touches.Touch("anna right index");
                host.WaitNotified("A fingerprint Regular was found " + host.Anna.Name);
                Assert.True(host.Anna.IsSessionOpen);

                // A minute later the next scan closes the session.
                MainDataCL.FastLogins.Single(f => f.UserID == host.Anna.Id).DateTime = DateTime.Now.AddSeconds(-61);
                host.Touches.Touch("anna right index");
                host.WaitNotified("Session " + host.Anna.Name + " CLOSED");
                Assert.False(host.Anna.IsSessionOpen);

                host.Front.CurrentUser = host.Anna;
                host.Press(1, true);
                Assert.Empty(Config.Instance.FastUsers);
                Assert.True(host.Notified("REMOVED from the list of quick turnouts"));
            }
        }

        [Fact]
        public void RoleFiltersAreToggledAndSavedOnlyWithThePermission()
        {
            using (var host = new FrontHost())
            {
                host.Start();
                host.Front.CurrentUser = host.Anna;
                host.Press(2, true, "0");
                Assert.True(host.Notified("you need to have rights"));

                host.Front.CurrentUser = host.Mila;
                // Login filter: Cook* on, off, Waiter on; then the attendance filter: Manager on.
                host.Press(2, true, "0", "1", "1", "2", "");
                host.Press(2, true, "1", "0", "");
                var saved = FrontHost.SavedConfig();
                // Cook was toggled on and then off again, so only Waiter remains in the saved
                // login filter.
                Assert.Equal(new[] { host.Waiter.Id }, saved.FastOpenRoleFilter);
                Assert.Equal(new[] { host.Manager.Id }, saved.ControlRoleFilter);
            }
        }

        [Fact]
        public void LanguageFollowsTheFrontsCulture()
        {
            using (var host = new FrontHost())
            {
                host.Start();
                // Changing the culture switches both Transl and MainDataCL.ZKteko to the Russian
                // texts.
                host.Front.ChangeCulture("ru-RU");
                Assert.True(Transl.IsRus);
                Assert.True(MainDataCL.ZKteko.IsRus);
                host.Touches.Touch("nobody");
                // While IsRus is set, the not-found notification comes in Russian.
                host.WaitNotified("Отпечаток не найден");

                host.Front.ChangeCulture("en-GB");
                Assert.False(Transl.IsRus);
                Assert.False(MainDataCL.ZKteko.IsRus);
            }
        }

        [Fact]
        public void ShiftControlClosesAnUnconfirmedSession()
        {
            using (var host = new FrontHost())
            {
                Config.Instance.ControlRoleFilter.Add(host.Cook.Id);
                // A zero timer lets the session run out at the very next check.
                Config.Instance.ТаймерНеактивности = 0;
                host.Anna.IsSessionOpen = true;
                // Boris's role is not in ControlRoleFilter, so his session must survive the check.
                host.Boris.IsSessionOpen = true;
                host.Start();
                // The first check sees the session and starts its clock; the next one finds it run out.
                FrontHost.Eventually(() => { host.Front.ChangeScreen("Orders"); return !host.Anna.IsSessionOpen; }, "Anna's session closed");
                Assert.True(host.Notified("Session " + host.Anna.Name + " CLOSED: attendance not confirmed"));
                Assert.True(host.Boris.IsSessionOpen);
            }
        }

        [Fact]
        public void StatisticsAreSentAndADeactivatedPluginIgnoresScans()
        {
            string hash = Prints.Enrol("anna right index");
            using (var host = new FrontHost())
            {
                host.WriteLocalPrints(host.Anna, DateTime.Now, hash);
                // StandInServers marks this installation as deactivated, so the plugin learns
                // about it from the statistics reply.
                host.Front.Restaurant.BraratroUid = StandInServers.DeactivatedInstallation;
                host.Start();
                // Deactivation arrives asynchronously after Start, so the test polls for it.
                FrontHost.Eventually(() => BioCheck.Deactivated, "deactivation");
                Assert.Contains(File.ReadAllLines(StandInServers.Host.Stats.LogPath),
                    line => line.Contains(StandInServers.DeactivatedInstallation) && line.Contains("\"ProgrmmName\":\"BioCheck\""));

                host.Touches.Touch("anna right index");
                host.WaitNotified("Plugin BioCheck is deactivated");
                // A deactivated plugin ignores the scan entirely, so no login notification may
                // appear.
                Assert.False(host.Notified("was found"));
            }
        }
    }
}
