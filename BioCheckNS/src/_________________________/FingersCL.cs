/*
 * Keeps each user's fingerprint record in step across four places: a JSON file per user in the
 * configs directory's Fingers folder, a server record reached through MainDataCL.TelveLor, the
 * in-memory list MainDataCL.MainData, and the reader reached through MainDataCL.ZKteko.
 * LoadLocalFingers fills the list and the reader from the files. SyncFingers pulls every server
 * record, keeps the newest per user and merges it with the list, deciding by Modified which side
 * wins. SaveFinger and DelFinger write changes back to the file and the server. A background loop
 * repeats the sync while ThreadControl is true. Locker serializes file access, and SemSinc keeps
 * whole sync runs from overlapping.
 */
using DevExpress.XtraEditors;
using CyveVio;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BioCheckNS.Конфиг_Плагина_и_Название
{
    public static class FingersCL
    {
        /// <summary>
        /// SyncFingers holds this for its whole run, so the background loop and a direct call never
        /// merge into MainData at the same time.
        /// </summary>
        public static object SemSinc = new object(); // Объект для синхронизации
        /// <summary>
        /// Guards every read, write and delete of the per-user JSON files in this class.
        /// </summary>
        public static object Locker = new object(); // Блокировка
        /// <summary>
        /// Read on each turn of the background loop; false skips the sync, but the thread keeps
        /// looping and sleeping.
        /// </summary>
        public static bool ThreadControl = true;
        /// <summary>
        /// Created when the type initializes but not started in this class, so no background sync
        /// runs until Start is called on it.
        /// </summary>
        public static Thread ThreadSync = new Thread(new ThreadStart(ThreadSyncFingers));

        /// <summary>
        /// Never reassigned here, so every server read and write passes this same fixed date.
        /// </summary>
        private static DateTime DateTimeSave = DateTime.Parse("1900-01-01");

        /// <summary>
        /// The first save of a record with an empty NewsID gives it a new one, so later saves
        /// update that same server record instead of creating another. Only saves that reach the
        /// server stamp Modified with the current time. A file-only save keeps the server's
        /// timestamp, which is what the next merge compares against.
        /// </summary>
        public static void SaveFinger(UserFingers UserFingers, SaveSelect Select)
        {
            if (UserFingers.NewsID == Guid.Empty)
            {
                UserFingers.NewsID = Guid.NewGuid();
            }

            if (Select == SaveSelect.both || Select == SaveSelect.braratro)
            {
                // Stamped before serializing, so the JSON sent to the server carries the new time.
                UserFingers.Modified = DateTime.Now; // Сначало надо обновить дату изменения
            }

            // Serialized once, so the file and the server receive identical text.
            string Json = JsonConvert.SerializeObject(UserFingers);

            // Сохраняем локально
            if (Select == SaveSelect.file || Select == SaveSelect.both)
            {
                string DirPath = PluginContext.Integration.GetConfigsDirectoryPath() + @"\Fingers";
                // One file per user, named by UserID, so a later save overwrites that user's
                // earlier file.
                string FilePath = Path.Combine(DirPath, UserFingers.UserID.ToString() + ".json");

                if (!Directory.Exists(DirPath))
                {
                    Directory.CreateDirectory(DirPath);
                }

                lock (Locker)
                {
                    File.WriteAllText(FilePath, Json);
                }
            }
            if (Select == SaveSelect.braratro || Select == SaveSelect.both)
            {
                // NewsID is the key, so this updates the user's existing record when one already
                // exists.
                MainDataCL.TelveLor.SaveOrUpdateAnnouncements(DateTimeSave, Json, UserFingers.NewsID);
            }
        }

        /// <summary>
        /// Each turn first creates the server client from Plugin.Params if there is none, then
        /// syncs. If the constructor throws, TelveLor stays null and creation is retried on the
        /// next turn. Any exception, including the wrapped ones SyncFingers throws, is logged on
        /// one line, and the loop continues.
        /// </summary>
        private static void ThreadSyncFingers()
        {
            while (true)
            {
                try
                {
                    if (ThreadControl)
                    {
                        if (MainDataCL.TelveLor == null)
                        {
                            MainDataCL.TelveLor = new TelveLor(
                               Plugin.Params.ServerURI,
                               Plugin.Params.ServerLogin,
                               Plugin.Params.ServerPass,
                               Plugin.Params.Hash,
                               false);
                        }

                        SyncFingers();
                    }
                }
                catch (Exception Ex)
                {
                    Plugin.Log_Error("Ошибка синхронизации: " + Ex.Message.Replace('\r', ' ').Replace('\n', ' '));
                }

                // The sleep follows the work, so the first sync runs as soon as the thread starts
                // and later ones run every 600000 ms (10 min).
                Thread.Sleep(10 * 60 * 1000);
            }
        }

        /// <summary>
        /// Each valid file for a user who exists locally and is not yet in MainData is enriched
        /// with that user's name, code and role, then added to MainData. Its prints are then pushed
        /// to the reader. A failure in one file is logged, and the next file is still processed.
        /// </summary>
        public static void LoadLocalFingers()
        {
            // Проверка на наличие пользователей
            string DirPath = PluginContext.Integration.GetConfigsDirectoryPath() + @"\Fingers";
            if (!Directory.Exists(DirPath))
            {
                Directory.CreateDirectory(DirPath);
            }

            string searchPattern = @"*.json";
            string[] files = Directory.GetFiles(DirPath, searchPattern);
            // The log only tells whether any files exist, not how many records were accepted.
            if (files.Count() == 0)
            {
                Plugin.Log_Info("Локальных отпечатков нет");
            }
            else
            {
                Plugin.Log_Info("Локальные отпечатки загружены");
            }

            // Taken once, so users added during the loop are not seen.
            IReadOnlyList<IUser> LocalUsers = MainDataCL.LocalUsers();

            foreach (string FilePath in files)
            {
                try
                {
                    // The lock stays held across the reader calls too, so file writes elsewhere
                    // wait until this record has been handled.
                    lock (Locker)
                    {
                        string json = File.ReadAllText(FilePath);
                        UserFingers Data = JsonConvert.DeserializeObject<UserFingers>(json);
                        if (Data == null || Data.UserID == Guid.Empty)
                        {
                            Plugin.Log_Mess_Error($"{FilePath} содержит пустые данные отпечатков", null);
                            continue; // Пропускаем некорректный файл
                        }

                        IUser LocalUser = LocalUsers.FirstOrDefault(u => u.Id == Data.UserID);
                        if (LocalUser == null)
                        {
                            continue;
                        }

                        // Skips users already loaded, so calling this twice does not add
                        // duplicates to MainData or the reader.
                        if (MainDataCL.MainData.Any(u => u.UserID == Data.UserID))
                        {
                            continue;
                        }

                        IReadOnlyList<IRole> userRoles = OperationArgumentExtensions.GetUserRoles(LocalUser);
                        // Takes the first role's name, and the fixed guest label when the user has
                        // no roles or the list is null.
                        string UserRole = userRoles == null || userRoles.Count == 0 ? "Гость" : userRoles.First().Name;

                        Data.UserRole = UserRole;
                        Data.Username = LocalUser.Name;
                        Data.UserCode = LocalUser.Code;

                        // Added before the print check, so a user whose file has no prints still
                        // appears in MainData.
                        MainDataCL.MainData.Add(Data);

                        // Проверяем, есть ли отпечатки для загрузки
                        if (Data.FingerHash == null || Data.FingerHash.Count == 0)
                        {
                            Plugin.Log_Mess_Warn($"У пользователя {Data.Username} нет FingerHash для загрузки в устройство", null);
                            continue;
                        }

                        // Each print is added on its own, so one rejected print does not stop the
                        // rest.
                        foreach (string FingerHash in Data.FingerHash)
                        {
                            try
                            {
                                MainDataCL.ZKteko.AddFingerToDB(Data.Username, FingerHash, Data.UserID);
                                Plugin.Log_Info($"Добавлен палец в устройство для {Data.Username}");
                            }
                            catch (Exception fpEx)
                            {
                                Plugin.Log_Mess_Error($"Ошибка AddFingerToDB для {Data.Username}: {fpEx.Message}", null);
                            }
                        }

                        // Logs the count stored in the file, not a recount of the prints just
                        // sent.
                        Plugin.Log_Info($"Отпечатки {Data.Username} в колличестве {Data.FingerCount} загружены");
                    }
                }
                catch (Exception excpAll)
                {
                    Plugin.Log_Mess_Error($"{FilePath} {excpAll.Message}", null);
                }
            }
        }



        /// <summary>
        /// Runs in three steps: fetch every record, deserialize them in parallel, then merge on the
        /// calling thread. With office set, there is no local folder or reader work, and server
        /// data is only folded into existing MainData entries. Fetch and merge failures are
        /// rethrown wrapped, while parse failures are only counted.
        /// </summary>
        public static void SyncFingers(bool office = false)
        {
            lock (SemSinc)
            {
                Plugin.Log_Info($"Запущена синхронизация в {DateTime.Now}");

                // Only terminal mode uses the local folder, so only it makes sure the folder
                // exists.
                if (!office)
                {
                    // Локальная папка только для инжегратора
                    string DirPath = PluginContext.Integration.GetConfigsDirectoryPath() + @"\Fingers";
                    if (!Directory.Exists(DirPath))
                    {
                        Directory.CreateDirectory(DirPath);
                    }
                }

                List<Announcement_Short> AllAnnouncements;

                // 1. Only network/database access here
                try
                {
                    AllAnnouncements = MainDataCL.TelveLor.GetAllAnnouncements_Short(DateTimeSave);
                    // A null list counts as a failure and goes through the same wrap as a thrown
                    // error.
                    if (AllAnnouncements == null)
                    {
                        throw new Exception("Сервер не вернул данные из базы данных");
                    }
                }
                catch (Exception Ex)
                {
                    throw new Exception("Получение данных из базы данных: " + Ex.Message.Replace('\r', ' ').Replace('\n', ' '), Ex);
                }

                Plugin.Log_Info($"Отпечатки получены , обработка {DateTime.Now}");

                // A ConcurrentBag and Interlocked are used because the parallel body runs on
                // several threads at once.
                ConcurrentBag<UserFingers> parsedBag = new ConcurrentBag<UserFingers>();
                int parseErrors = 0;

                // 2. JSON deserialization can be performed in parallel.
                if (AllAnnouncements != null && AllAnnouncements.Any())
                {
                    // Null entries are filtered out, and a blank TextPlain is skipped silently
                    // without being counted as a parse error.
                    Parallel.ForEach(AllAnnouncements.Where(item => item != null), item =>
                    {
                        try
                        {
                            if (string.IsNullOrWhiteSpace(item.TextPlain))
                            {
                                return;
                            }

                            UserFingers candidate = JsonConvert.DeserializeObject<UserFingers>(item.TextPlain);
                            // Records without a UserID are dropped here. A deletion, saved with an
                            // empty list, goes on to the terminal's merge; the office drops it.
                            if (candidate != null &&
                                candidate.UserID != Guid.Empty &&
                                candidate.FingerHash != null &&
                                (candidate.FingerHash.Count > 0 || !office))
                            {
                                parsedBag.Add(candidate);
                            }
                        }
                        catch (Exception Ex)
                        {
                            Interlocked.Increment(ref parseErrors);
                            Plugin.Log_Error($"Ошибка разбора записи базы данных ID={item.ID}: {Ex.Message.Replace('\r', ' ').Replace('\n', ' ')}");
                        }
                    });
                }
                else
                {
                    Plugin.Log_Info("Синхронизация завершена: нет данных для синхронизации отпечатков");
                    // An empty result ends the run early, logged as finished, and MainData is left
                    // untouched.
                    return;
                }

                List<UserFingers> Saves = parsedBag.ToList();
                Guid curnews = Guid.Empty;

                // Выбираем из parsedBag только по одной новости для каждого пользователя. Самую свежую
                try
                {
                    // Keeps the newest record per user. For example, records for one user with
                    // Modified 10:00 and 10:05 leave only the 10:05 one. If the times are equal,
                    // the one kept depends on the bag's unspecified order.
                    Saves = Saves
                        .GroupBy(u => u.UserID)
                        .Select(g => g.OrderByDescending(u => u.Modified).First())
                        .ToList();

                    // Берётся снимок перед циклом.
                    // Внутри цикла любое обновление существующих записей происходит через индекс
                    IReadOnlyList<IUser> LocalUsers = !office ? MainDataCL.LocalUsers() : null;

                    // 3. Save phase: mutate MainData on the caller thread only
                    // Внутри цикла запоминается ID обрабатываемой записи
                    foreach (UserFingers item in Saves)
                    {
                        // Remembered so that the wrapped exception below names the record that
                        // failed.
                        curnews = item.NewsID;
                        // Only the first entry with this UserID is found and updated.
                        UserFingers UserFinger = MainDataCL.MainData.Find(u => u.UserID == item.UserID); // Ищем их нашего списка MainData

                        if (UserFinger != null)
                        {
                            if (!office)
                            {
                                // Пользователь есть в базе, сверяем отпечатки с локальной памятью
                                string DirPath = PluginContext.Integration.GetConfigsDirectoryPath() + @"\Fingers";
                                string LocalFilePath = Path.Combine(DirPath, UserFinger.UserID.ToString() + ".json");

                                // A newer record with no prints is a deletion made on another
                                // terminal: the prints leave the reader, the file and MainData here.
                                if (item.FingerHash.Count == 0 && UserFinger.Modified < item.Modified)
                                {
                                    MainDataCL.ZKteko.DelFinger(UserFinger.UserID);
                                    lock (Locker)
                                    {
                                        File.Delete(LocalFilePath);
                                    }
                                    // Replaced at the same index, so the entry stays at its place
                                    // in MainData but now holds the empty record.
                                    MainDataCL.MainData[MainDataCL.MainData.IndexOf(UserFinger)] = item;
                                    continue;
                                }

                                // Дополняем FingerHash из базы
                                List<string> MainFingers = item.FingerHash == null
                                    ? new List<string>()
                                    : item.FingerHash.ToList();

                                // Merges server prints first, then local ones not already listed.
                                // For example, server [A,B] with local [B,C] gives [A,B,C].
                                if (UserFinger.FingerHash != null)
                                {
                                    foreach (string fp in UserFinger.FingerHash)
                                    {
                                        if (!MainFingers.Contains(fp))
                                        {
                                            MainFingers.Add(fp);
                                        }
                                    }
                                }

                                item.FingerHash = MainFingers;
                                // The count is stored as text, so the example above gives "3".
                                item.FingerCount = item.FingerHash != null ? item.FingerHash.Count.ToString() : item.FingerCount;

                                // Определяем что нужно обновить – локальные файлы или запись в braratro
                                if (item.FingerHash != null && item.FingerHash.Count > 0)
                                {
                                    if (UserFinger.Modified > item.Modified)
                                    {
                                        // Локальная запись свежее - обновляем braratro
                                        Plugin.Log_Info($"Локальный отпечаток новее чем в базе, обновляю braratro для {UserFinger.Username}");
                                        // Sends the local entry with its own prints, not the
                                        // merged list, and stamps its Modified with the current
                                        // time.
                                        SaveFinger(UserFinger, SaveSelect.braratro);
                                    }
                                    else if (UserFinger.Modified < item.Modified)
                                    {
                                        // Из базы braratro свежее - сохраняем локально
                                        Plugin.Log_Info($"Отпечаток в базе новее локального, обновляю локальную запись для {UserFinger.Username}");
                                        // Server is newer: saves the merged record to the file
                                        // without changing Modified, puts the server's new prints
                                        // into the reader, then replaces the MainData entry at the
                                        // same position so list order is kept.
                                        SaveFinger(item, SaveSelect.file);
                                        // Only prints the local entry lacked go to the reader. For
                                        // example, merged [A,B,C] minus local [B,C] sends only A.
                                        foreach (string fp in item.FingerHash.Except(UserFinger.FingerHash ?? new List<string>()))
                                        {
                                            MainDataCL.ZKteko.AddFingerToDB(item.Username, fp, item.UserID);
                                        }

                                        // обновление записи через индекс
                                        int idx = MainDataCL.MainData.IndexOf(UserFinger);
                                        MainDataCL.MainData[idx] = item;
                                    }

                                    // When both timestamps match and local prints exist, the local
                                    // entry is kept as it is.
                                    if (UserFinger.Modified == item.Modified && UserFinger.FingerHash != null && UserFinger.FingerHash.Count > 0)
                                    {
                                        // Остались локальные отпечатки - обновляем MainData
                                        int idx = MainDataCL.MainData.IndexOf(UserFinger);
                                        MainDataCL.MainData[idx] = UserFinger;
                                    }
                                }
                            }
                            else
                            {
                                // Офис синхронизация, для получения обновления из braratro
                                UserFinger.FingerCount = item.FingerCount;
                                // Office mode takes the server's count, NewsID and Modified, then
                                // adds only the missing prints. Prints are never removed here, and
                                // the reader is used only if it exists.
                                UserFinger.NewsID = item.NewsID;
                                UserFinger.Modified = item.Modified;

                                // Добавляем новые
                                foreach (string fp in item.FingerHash)
                                {
                                    if (!UserFinger.FingerHash.Contains(fp))
                                    {
                                        MainDataCL.ZKteko?.AddFingerToDB(item.Username, fp, item.UserID);
                                        UserFinger.FingerHash.Add(fp);
                                    }
                                }

                                // A recount happens only if the server gave a count; a null count
                                // stays null.
                                if (UserFinger.FingerCount != null)
                                {
                                    UserFinger.FingerCount = UserFinger.FingerHash.Count.ToString();
                                }

                                Plugin.Log_Info($"Отпечатки {item.Username} в колличестве {item.FingerCount} загружены");

                            }
                        }
                        else if (!office)
                        {
                            // Пользователя нет в базе , но он есть в braratro – добавляем в базу
                            IUser LocalUser = LocalUsers.FirstOrDefault(u => u.Id == item.UserID);
                            // A server record for a user absent from MainData is taken in only if
                            // that user exists locally. In office mode such records are ignored.
                            if (LocalUser != null)
                            {
                                IReadOnlyList<IRole> userRoles = OperationArgumentExtensions.GetUserRoles(LocalUser);
                                string UserRole = userRoles == null || userRoles.Count == 0 ? "Гость" : userRoles.First().Name;

                                item.UserRole = UserRole;
                                item.Username = LocalUser.Name;
                                item.UserCode = LocalUser.Code;

                                // Records carrying the Russian none label or an empty list are not
                                // added, so a user whose prints were deleted is not brought back.
                                if (item.FingerCount != "Нет" && item.FingerHash != null && item.FingerHash.Count > 0)
                                {
                                    MainDataCL.MainData.Add(item);
                                    // Saved to the file as well, so the prints load from it at the
                                    // next start.
                                    SaveFinger(item, SaveSelect.both);

                                    foreach (string FingerHash in item.FingerHash)
                                    {
                                        MainDataCL.ZKteko.AddFingerToDB(item.Username, FingerHash, item.UserID);
                                    }

                                    Plugin.Log_Info($"Отпечатки {item.Username} в колличестве {item.FingerCount} загружены");
                                }
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    string newsInfo = curnews == Guid.Empty ? "" : $", ID записи={curnews}";
                    // Wraps the error with the record ID when one was reached, and keeps the
                    // original as the inner exception.
                    throw new Exception($"Обработка отпечатков{newsInfo}: {Ex.Message.Replace('\r', ' ').Replace('\n', ' ')}", Ex);
                }

                // Parse errors turn the closing log into a warning. Merges already applied in this
                // run stay in place.
                if (parseErrors > 0)
                {
                    Plugin.Log_Warn($"Синхронизация завершена с ошибками: {parseErrors}");
                    return;
                }

                Plugin.Log_Info($"Завершена синхронизация в {DateTime.Now}");
            }
        }

        /// <summary>
        /// Empties the print list in place, so any other reference to the same list also sees it
        /// empty. It then sets the count label in the current language, deletes the local file in
        /// terminal mode, and sends the empty record to the server with a fresh Modified. Other
        /// terminals treat that newer empty record as a deletion when they sync. The reader and
        /// MainData are not changed here.
        /// </summary>
        public static void DelFinger(UserFingers UserFingers, bool office = false)
        {
            if (UserFingers.FingerHash == null)
            {
                UserFingers.FingerHash = new List<string>();
            }
            else
            {
                UserFingers.FingerHash.Clear();
            }

            UserFingers.FingerCount = Transl.Get("Нет", "No");

            if (!office)
            {
                // Локально на интеграции
                string DirPath = PluginContext.Integration.GetConfigsDirectoryPath() + @"\Fingers";
                string FilePath = Path.Combine(DirPath, UserFingers.UserID.ToString() + ".json");
                // The folder is created first because File.Delete throws when the directory is
                // missing, while a missing file alone does not make it throw.
                if (!Directory.Exists(DirPath))
                {
                    Directory.CreateDirectory(DirPath);
                }
                lock (Locker)
                {
                    File.Delete(FilePath);
                }
            }

            UserFingers.Modified = DateTime.Now;
            string Json = JsonConvert.SerializeObject(UserFingers);
            MainDataCL.TelveLor.SaveOrUpdateAnnouncements(DateTimeSave, Json, UserFingers.NewsID);
        }
    }
}
