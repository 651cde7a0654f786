using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace BioCheckNS
{
    /// <summary>
    /// Shift control: an employee whose role is in ControlRoleFilter and whose personal session is
    /// open must confirm attendance by fingerprint every ТаймерНеактивности minutes, or the session
    /// is closed. Each such employee has a clock: it starts when the control first sees the open
    /// session, restarts at each fingerprint login of theirs and, while they are the current user
    /// after such a login, at each screen change.
    /// </summary>
    public static class КонтрольЛичныхСмен
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<Guid, DateTime> Часы = new Dictionary<Guid, DateTime>();
        private static Timer Таймер;
        private static Guid РазблокированПоОтпечатку = Guid.Empty;

        /// <summary>
        /// Checks every minute until Остановить.
        /// </summary>
        public static void Запустить()
        {
            lock (Sync)
            {
                Таймер?.Dispose();
                Таймер = new Timer(_ => Проверить(), null, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            }
        }

        public static void Остановить()
        {
            lock (Sync)
            {
                Таймер?.Dispose();
                Таймер = null;
                Часы.Clear();
                РазблокированПоОтпечатку = Guid.Empty;
            }
        }

        /// <summary>
        /// A fingerprint login of this employee: their clock restarts, and screen changes while they
        /// are the current user count as activity.
        /// </summary>
        public static void УстановитьПользователяРазблокированногоПоОтпечатку(Guid userId)
        {
            lock (Sync)
            {
                РазблокированПоОтпечатку = userId;
                if (Часы.ContainsKey(userId))
                {
                    Часы[userId] = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// A screen change: restarts the clock of the current user when they logged in by
        /// fingerprint, then checks.
        /// </summary>
        public static void ОбновитьАктивностьТекущегоПользователя()
        {
            lock (Sync)
            {
                if (Таймер == null)
                {
                    return;
                }

                IUser current = null;
                try
                {
                    current = PluginContext.Operations.GetCurrentUser();
                }
                catch
                {
                    // Nobody is logged in.
                }

                if (current == null || current.Id != РазблокированПоОтпечатку)
                {
                    РазблокированПоОтпечатку = Guid.Empty;
                }
                else if (Часы.ContainsKey(current.Id))
                {
                    Часы[current.Id] = DateTime.Now;
                }
            }
            Проверить();
        }

        private static void Проверить()
        {
            lock (Sync)
            {
                if (Таймер == null)
                {
                    return;
                }

                try
                {
                    IOperationService operations = PluginContext.Operations;
                    List<Guid> roles = Plugin.Params.ControlRoleFilter ?? new List<Guid>();
                    List<IUser> controlled = operations.GetUsers(false)
                        .Where(u => u.IsSessionOpen && operations.GetUserRoles(u).Any(r => roles.Contains(r.Id)))
                        .ToList();

                    // Clocks of sessions that were closed are dropped, so a reopened session starts
                    // a new one.
                    foreach (Guid id in Часы.Keys.Where(id => controlled.All(u => u.Id != id)).ToList())
                    {
                        Часы.Remove(id);
                    }

                    foreach (IUser user in controlled)
                    {
                        if (!Часы.TryGetValue(user.Id, out DateTime started))
                        {
                            Часы[user.Id] = DateTime.Now;
                            continue;
                        }

                        if ((DateTime.Now - started).TotalMinutes > Plugin.Params.ТаймерНеактивности)
                        {
                            operations.ClosePersonalSession(operations.GetCredentials(), user);
                            Часы.Remove(user.Id);
                            Plugin.Log_Mess_Warn(
                                $"Смена {user.Name} ЗАКРЫТА: явка не подтверждена за {Plugin.Params.ТаймерНеактивности} минут",
                                $"Session {user.Name} CLOSED: attendance not confirmed within {Plugin.Params.ТаймерНеактивности} minutes");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Plugin.Log_Error("Контроль личных смен: " + ex.Message);
                }
            }
        }
    }
}
