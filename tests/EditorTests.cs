/*
 * Tests of the fingerprint plugin run end to end against the test front and server. FrontHost
 * starts the plugin and presses its menu button with an answer queued. Ui finds editor controls by
 * their field names and clicks or taps them, and host.Touches plays finger touches. Each test then
 * checks the local prints file, the server's announcement records (one UserFingers JSON per
 * record) and MainDataCL.MainData. The forms run on threads of their own, so every wait goes
 * through FrontHost.Eventually and every read of a control goes through Ui.On.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BioCheckNS;
using BioCheckNS.Конфиг_Плагина_и_Название;
using CyveVio;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Newtonsoft.Json;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The fingerprint editor in the front, the sync rules, and the office tab.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// Each call makes a new client with the admin login of the test server, and every caller
        /// disposes it after one request.
        /// </summary>
        private static TelveLor Server() => new TelveLor(StandInServers.Url, "admin", "resto#test");

        /// <summary>
        /// The newest server record of the employee.
        /// </summary>
        private static UserFingers ServerRecord(Guid userId)
        {
            // Reads every announcement since 1900 and parses each one's text as UserFingers JSON.
            // One employee can own several records with different NewsIDs, so the newest by
            // Modified wins. The result is null when the server has none for the employee.
            using (var api = Server())
                return api.GetAllAnnouncements_Short(new DateTime(1900, 1, 1))
                    .Select(a => JsonConvert.DeserializeObject<UserFingers>(a.TextPlain))
                    .Where(u => u.UserID == userId)
                    .OrderByDescending(u => u.Modified)
                    .FirstOrDefault();
        }

        private static void SaveOnServer(UserFingers record)
        {
            // The record's NewsID is passed as the announcement id, so saving with an existing
            // NewsID replaces that record instead of adding one; the deletion case near the end of
            // the sync test relies on this.
            using (var api = Server())
                api.SaveOrUpdateAnnouncements(new DateTime(1900, 1, 1), JsonConvert.SerializeObject(record), record.NewsID);
        }

        /// <summary>
        /// Reads the username bound to each row in the grid's current order, so a filtered grid
        /// gives only the rows it shows.
        /// </summary>
        private static List<string> Names(Control form, GridView view)
            => Ui.On(form, () => Enumerable.Range(0, view.RowCount).Select(i => ((UserFingers)view.GetRow(i)).Username).ToList());

        /// <summary>
        /// Taps the employee's row as a finger does.
        /// </summary>
        private static void Select(Control form, GridControl grid, GridView view, string name)
        {
            // Takes the screen bounds of the shown row whose bound record has this name, then taps
            // 20 pixels in from its left edge at half its height. First throws if no shown row has
            // the name.
            var row = Ui.On(form, () => ((GridViewInfo)view.GetViewInfo()).RowsInfo.First(r => ((UserFingers)view.GetRow(r.RowHandle)).Username == name).Bounds);
            Ui.Tap(grid, new System.Drawing.Point(row.Left + 20, row.Top + row.Height / 2));
        }

        /// <summary>
        /// The enrol button must already be enabled once a row is selected. Clicking it opens the
        /// employee form, which the editor exposes as EditUser.
        /// </summary>
        private static EditUserNew OpenEmployee(FrontHost host, EditFingersNew editor, string name)
        {
            Select(editor, Ui.Field<GridControl>(editor, "gridControl1"), Ui.Field<GridView>(editor, "gridView1"), name);
            var enrol = Ui.Field<SimpleButton>(editor, "CreateFinger");
            Assert.True(Ui.On(editor, () => enrol.Enabled));
            Ui.Click(enrol);
            FrontHost.Eventually(() => editor.EditUser != null, "the employee's form");
            return editor.EditUser;
        }

        [Fact]
        public void EditorListsSearchesAndEnrolsThreeScansToTheFileAndTheServerUpToTheLimit()
        {
            using (var host = new FrontHost())
            {
                // Set before Start so that the plugin runs with a limit of one print, which the
                // three scans below reach.
                Config.Instance.MaxFingerprintsPerEmployee = 1;
                host.Start();
                // Presses the first menu button with "anna" queued as the answer that the search
                // reads. The returned thread ends only when the editor closes, which is checked at
                // the end.
                var press = host.Press(0, false, "anna");
                FrontHost.Eventually(() => host.Plugin.EditFingers != null, "the editor");
                var editor = host.Plugin.EditFingers;
                var view = Ui.Field<GridView>(editor, "gridView1");
                FrontHost.Eventually(() => Ui.On(editor, () => view.RowCount) == 3, "three employees");
                Assert.Equal(new[] { host.Anna.Name, host.Boris.Name, host.Mila.Name }, Names(editor, view));

                Ui.Click(Ui.Field<SimpleButton>(editor, "searchButton"));
                FrontHost.Eventually(() => Ui.On(editor, () => view.RowCount) == 1, "the search result");
                Assert.Equal(new[] { host.Anna.Name }, Names(editor, view));
                Ui.Click(Ui.Field<SimpleButton>(editor, "cancelSearchButton"));
                FrontHost.Eventually(() => Ui.On(editor, () => view.RowCount) == 3, "the whole list again");

                var employee = OpenEmployee(host, editor, host.Anna.Name);
                // Three touches of the same finger make up the scans of one enrolment.
                host.Touches.Touch("anna right index");
                host.Touches.Touch("anna right index");
                host.Touches.Touch("anna right index");
                // The limit shows once the print is saved to the file and the server.
                var title = Ui.Field<LabelControl>(employee, "statusTitleLabel");
                FrontHost.Eventually(() => Ui.On(employee, () => title.Text) == "LIMIT REACHED", "the limit");
                // The file must count one print, and its hashes must equal those in the employee's
                // newest server record.
                var saved = host.ReadLocalPrints(host.Anna);
                Assert.Equal("1", saved.FingerCount);
                Assert.Equal(saved.FingerHash, ServerRecord(host.Anna.Id).FingerHash);

                Ui.On(employee, employee.Close);
                FrontHost.Eventually(() => editor.EditUser == null, "the employee's form closed");
                Ui.On(editor, editor.Close);
                Assert.True(press.Join(TimeSpan.FromSeconds(10)));
                // After the editor closes, the shared list carries the new count for Anna.
                Assert.Equal("1", MainDataCL.MainData.Single(u => u.UserID == host.Anna.Id).FingerCount);
            }
        }

        [Fact]
        public void DeletingRemovesEveryPrintFromTheReaderTheFileAndTheServer()
        {
            // The hash is made before the host starts and written to Boris's file, so the reader
            // holds Boris's thumb from the start.
            string hash = Prints.Enrol("boris thumb");
            using (var host = new FrontHost())
            {
                host.WriteLocalPrints(host.Boris, DateTime.Now, hash);
                host.Start();
                var press = host.Press(0, false, "ok");
                FrontHost.Eventually(() => host.Plugin.EditFingers != null, "the editor");
                var editor = host.Plugin.EditFingers;
                FrontHost.Eventually(() => Ui.On(editor, () => Ui.Field<GridView>(editor, "gridView1").RowCount) == 3, "three employees");
                var employee = OpenEmployee(host, editor, host.Boris.Name);

                // Deleting closes the employee form by itself. The server keeps a record with no
                // hashes and the count "No" instead of losing the record.
                Ui.Click(Ui.Field<SimpleButton>(employee, "DeleteButton"));
                FrontHost.Eventually(() => editor.EditUser == null, "the employee's form closed");
                Assert.False(File.Exists(host.LocalFile(host.Boris)));
                var record = ServerRecord(host.Boris.Id);
                Assert.Empty(record.FingerHash);
                Assert.Equal("No", record.FingerCount);

                Ui.On(editor, editor.Close);
                Assert.True(press.Join(TimeSpan.FromSeconds(10)));
                // Touching the deleted thumb after the editor is gone must find nothing, which
                // proves the reader forgot it.
                host.Touches.Touch("boris thumb");
                host.WaitNotified("Fingerprint not found");
            }
        }

        [Fact]
        public void SyncKeepsTheNewestRecordOnEachSide()
        {
            string anna = Prints.Enrol("anna finger"), annaOnServer = Prints.Enrol("anna other finger");
            string boris = Prints.Enrol("boris finger"), mila = Prints.Enrol("mila finger");
            using (var host = new FrontHost())
            {
                // Anna's server copy is newer than her file, Boris's file is newer than his server
                // copy, and Mila exists only on the server. Boris's server hash is never enrolled,
                // so it must be overwritten by his local one.
                DateTime older = new DateTime(2026, 1, 1), newer = new DateTime(2026, 6, 1);
                host.WriteLocalPrints(host.Anna, older, anna);
                SaveOnServer(new UserFingers { UserID = host.Anna.Id, Username = host.Anna.Name, FingerHash = new List<string> { annaOnServer }, FingerCount = "1", NewsID = Guid.NewGuid(), Modified = newer });
                host.WriteLocalPrints(host.Boris, newer, boris);
                SaveOnServer(new UserFingers { UserID = host.Boris.Id, Username = host.Boris.Name, FingerHash = new List<string> { "b2xk" }, FingerCount = "1", NewsID = Guid.NewGuid(), Modified = older });
                SaveOnServer(new UserFingers { UserID = host.Mila.Id, Username = host.Mila.Name, FingerHash = new List<string> { mila }, FingerCount = "1", NewsID = Guid.NewGuid(), Modified = older });
                host.Start();
                // Sync talks through MainDataCL.TelveLor, so the test builds that client from the
                // configuration the host set up when it started.
                MainDataCL.TelveLor = new TelveLor(Config.Instance.ServerURI, Config.Instance.ServerLogin, Config.Instance.ServerPass, Config.Instance.Hash);

                FingersCL.SyncFingers();

                // The server's newer record goes to the file, with the local prints merged in.
                var annaFile = host.ReadLocalPrints(host.Anna);
                Assert.Equal(newer, annaFile.Modified);
                // The server's print comes first, then the local one merged behind it.
                Assert.Equal(new[] { annaOnServer, anna }, annaFile.FingerHash);
                // The local newer record goes to the server.
                Assert.Equal(new[] { boris }, ServerRecord(host.Boris.Id).FingerHash);
                // An employee only the server knows joins the list and the reader.
                Assert.Equal(mila, MainDataCL.MainData.Single(u => u.UserID == host.Mila.Id).FingerHash.Single());
                host.Touches.Touch("mila finger");
                host.WaitNotified("A fingerprint Regular was found " + host.Mila.Name);
                // The server's new print reaches the reader too.
                host.Touches.Touch("anna other finger");
                host.WaitNotified("A fingerprint Regular was found " + host.Anna.Name);

                // An empty reply changes nothing.
                var empty = System.Xml.Linq.XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
                empty.Root.Element("announcements").RemoveNodes();
                var emptyPath = Path.Combine(Path.GetTempPath(), "empty-" + Guid.NewGuid().ToString("N") + ".xml");
                empty.Save(emptyPath);
                using (var emptyServer = Servers.Program.Start(StandInServers.FreePort(), emptyPath, new string[0]))
                {
                    // MainData is compared as JSON before and after, and Anna's file must keep its
                    // date. An empty reply must not be read as every record being deleted.
                    var before = JsonConvert.SerializeObject(MainDataCL.MainData);
                    MainDataCL.TelveLor = new TelveLor(emptyServer.Prefix, "admin", "resto#test");
                    FingersCL.SyncFingers();
                    Assert.Equal(before, JsonConvert.SerializeObject(MainDataCL.MainData));
                    Assert.Equal(newer, host.ReadLocalPrints(host.Anna).Modified);
                }

                // A newer record with no prints, saved by another terminal's deletion, clears the
                // prints here too.
                SaveOnServer(new UserFingers { UserID = host.Anna.Id, Username = host.Anna.Name, FingerHash = new List<string>(), FingerCount = "No", NewsID = annaFile.NewsID, Modified = newer.AddDays(1) });
                MainDataCL.TelveLor = Server();
                FingersCL.SyncFingers();
                Assert.False(File.Exists(host.LocalFile(host.Anna)));
                Assert.Empty(MainDataCL.MainData.Single(u => u.UserID == host.Anna.Id).FingerHash);
                // Once the emptied record is synced, the reader no longer knows Anna's old finger.
                host.Touches.Touch("anna finger");
                host.WaitNotified("Fingerprint not found");
            }
        }

        [Fact]
        public void OfficeTabListsTheServersEmployeesAndEnrolsToTheServerOnly()
        {
            string hash = Prints.Enrol("olga finger");
            using (var host = new FrontHost())
            {
                // The random suffix keeps Olga's row unique on a server that keeps records between
                // tests. She exists only on the server.
                var olga = new UserFingers { UserID = Guid.NewGuid(), Username = "Olga " + Guid.NewGuid().ToString("N").Substring(0, 6), UserRole = "Cook*", FingerHash = new List<string> { hash }, FingerCount = "1", NewsID = Guid.NewGuid(), Modified = DateTime.Now };
                SaveOnServer(olga);
                // The office has no front.
                Resto.Front.Api.PluginContext.Operations = null;

                // The tab page is reached through the office plugin's first menu item; its control
                // is created and loaded the way the office would do it.
                var group = new BioChekOfficePlugin().MenuGroup;
                var page = ((Resto.BackApi.Core.MenuItem)group.Items[0]).TabPage;
                PageFirst control = null;
                // The office window needs its own STA thread with a message loop. The data loads
                // once the form is shown, and Closed runs when it closes, which is what releases
                // the reader checked at the end.
                var window = new Thread(() =>
                {
                    control = (PageFirst)page.CreateControl();
                    var form = new Form { Width = 900, Height = 600 };
                    form.Controls.Add(control);
                    form.Shown += (sender, e) => page.LoadData(control);
                    form.FormClosed += (sender, e) => page.Closed(control);
                    Application.Run(form);
                });
                window.SetApartmentState(ApartmentState.STA);
                window.Start();
                // Asked on the window's thread, which loads the list.
                FrontHost.Eventually(() => control != null && control.IsHandleCreated && Ui.On(control, () => MainDataCL.MainData?.Any(u => u.UserID == olga.UserID) == true), "the server's employees");
                var listed = MainDataCL.MainData.Single(u => u.UserID == olga.UserID);
                Assert.Equal(new[] { hash }, listed.FingerHash);
                Assert.Equal("1", listed.FingerCount);
                Assert.NotNull(MainDataCL.ZKteko);

                Select(control, Ui.Field<GridControl>(control, "grid"), Ui.Field<GridView>(control, "view"), olga.Username);
                // With no reader attached, the tab does not open the employee form.
                Ui.On(control, () => { var reader = MainDataCL.ZKteko; MainDataCL.ZKteko = null; control.OpenSelected(); MainDataCL.ZKteko = reader; });
                Ui.Click(Ui.Field<SimpleButton>(control, "editButton"));
                FrontHost.Eventually(() => control.EditUser != null, "the employee's form");
                // The three scans enrol a second print. It reaches the server record, and no local
                // fingers folder is ever created in the office.
                host.Touches.Touch("olga second finger");
                host.Touches.Touch("olga second finger");
                host.Touches.Touch("olga second finger");
                FrontHost.Eventually(() => ServerRecord(olga.UserID).FingerHash.Count == 2, "the new print on the server");
                Assert.False(Directory.Exists(host.FingersFolder));

                var employee = control.EditUser;
                Ui.On(employee, employee.Close);
                FrontHost.Eventually(() => control.EditUser == null, "the employee's form closed");
                Ui.On(control, () => control.FindForm().Close());
                // The window thread ends only once the form has closed, and by then the tab has
                // dropped its reader.
                Assert.True(window.Join(TimeSpan.FromSeconds(10)));
                Assert.Null(MainDataCL.ZKteko);
            }
        }
    }
}
