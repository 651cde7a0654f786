/*
 * Drives the back-office tab. OnLoadData checks the configuration, creates the shared TelveLor
 * client once, opens the reader, rebuilds the employee list from the server's announcements and
 * hands it to the view; OnClosed releases the reader. Its state lives in static MainDataCL fields
 * that are shared with the view's OpenSelected and with FingersCL. Reader scans are forwarded to
 * whichever EditUserNew the view has open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CyveVio;
using Newtonsoft.Json;
using ZKtekoAPI;
using BioCheckNS.Конфиг_Плагина_и_Название;

namespace BioCheckNS
{
    /// <summary>
    /// Loads the back-office tab: the employees from the server's records, their prints in a
    /// reader attached to the office machine, scans routed to the open employee form.
    /// </summary>
    public class PageFirstController
    {
        private readonly PageFirst view;

        public PageFirstController(PageFirst view)
        {
            this.view = view;
        }

        public void OnLoadData()
        {
            try
            {
                if (!Config.Instance.Configurated)
                {
                    view.ShowStatus(Transl.Get("Плагин не настроен: настройте подключение к серверу в кассе", "The plugin is not set up: set up the server connection at the front"));
                    return;
                }

                // The client is created once and then kept across loads, so settings changed later
                // are not used while MainDataCL.TelveLor is set.
                if (MainDataCL.TelveLor == null)
                {
                    MainDataCL.TelveLor = new TelveLor(Config.Instance.ServerURI, Config.Instance.ServerLogin, Config.Instance.ServerPass, Config.Instance.Hash);
                }

                // The reader is opened before the list is built, so it already exists when
                // SyncFingers runs. A failure is caught inside OpenReader, leaves ZKteko null, and
                // loading carries on.
                OpenReader();

                // The employees come from the server's records; their prints are merged in by the
                // office sync, which also puts them into the reader.
                MainDataCL.MainData = MainDataCL.TelveLor.GetAllAnnouncements_Short(new DateTime(1900, 1, 1))
                    .Where(a => !string.IsNullOrWhiteSpace(a.TextPlain))
                    .Select(a => TryParse(a.TextPlain))
                    .Where(u => u != null && u.UserID != Guid.Empty)
                    .GroupBy(u => u.UserID)
                    .Select(g => g.OrderByDescending(u => u.Modified).First())
                    .ToList();
                // The query above skips blank texts, unparsable JSON and empty IDs, and keeps only
                // the record with the latest Modified for each UserID. Any prints those records
                // carried are dropped here, so only SyncFingers fills the lists.
                foreach (UserFingers user in MainDataCL.MainData)
                {
                    user.FingerHash = new List<string>();
                }
                FingersCL.SyncFingers(true);

                view.ShowUsers(MainDataCL.MainData);
            }
            catch (Exception ex)
            {
                // Any failure is logged in full, and only its message goes to the status line; the
                // grid keeps whatever it showed before.
                Plugin.Log_Error(ex.ToString());
                view.ShowStatus(Transl.Get("Ошибка: ", "Error: ") + ex.Message);
            }
        }

        /// <summary>
        /// Gives null for malformed JSON, which the query filters out; exceptions other than
        /// JsonException reach OnLoadData's catch.
        /// </summary>
        private static UserFingers TryParse(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<UserFingers>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private void OpenReader()
        {
            try
            {
                // A constructor that throws, for example when no reader is attached, goes to the
                // catch. The catch sets ZKteko to null, the value OpenSelected checks.
                MainDataCL.ZKteko = new ZKteko();
                MainDataCL.ZKteko.IsRus = Transl.IsRus;
                MainDataCL.ZKteko.Ev_FingerScaned += ZKteko_Ev_FingerScaned;
                view.ShowStatus(Transl.Get("Сканер подключён", "Fingerprint reader attached"));
            }
            catch (Exception ex)
            {
                MainDataCL.ZKteko = null;
                Plugin.Log_Warn(ex.Message);
                view.ShowStatus(Transl.Get("Сканер отпечатков не подключён", "No fingerprint reader attached"));
            }
        }

        private void ZKteko_Ev_FingerScaned(object sender, FingeArgs e)
        {
            // Pairs with the view's Volatile.Write; when no dialog is open the value is null and
            // the scan is dropped.
            Volatile.Read(ref view.EditUser)?.FingerScan(e);
        }

        public void OnClosed()
        {
            if (MainDataCL.ZKteko != null)
            {
                // The handler is removed before Close, so the reader object keeps no reference to
                // this controller.
                MainDataCL.ZKteko.Ev_FingerScaned -= ZKteko_Ev_FingerScaned;
                MainDataCL.ZKteko.Close();
                MainDataCL.ZKteko = null;
            }
        }
    }
}
