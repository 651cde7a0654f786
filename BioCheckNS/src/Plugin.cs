using System.Security.Cryptography;
using System.Text;
using Logger;
using Resto.Front.Api;
using BioCheckNS.Конфиг_Плагина_и_Название;

namespace BioCheckNS
{
    /// <summary>
    /// The settings and the logging shared by the front plugin and the office tab.
    /// </summary>
    public static class Plugin
    {
        private const string Source = "BioCheck";

        public static Config Params => Config.Instance;

        public static void Log_Info(string message) => Log.Info(message);

        public static void Log_Warn(string message) => Log.Warn(message);

        public static void Log_Error(string message) => Log.Error(message);

        /// <summary>
        /// Shows the message in the front, in the interface language (a null English text falls
        /// back to the Russian one), and logs it. In the office, where there is no front, it only
        /// logs.
        /// </summary>
        public static void Log_Mess_Info(string rus, string eng = null) => Show(rus, eng, Log_Info, NotificationKind.Info);

        public static void Log_Mess_Warn(string rus, string eng = null) => Show(rus, eng, Log_Warn, NotificationKind.Warning);

        public static void Log_Mess_Error(string rus, string eng = null) => Show(rus, eng, Log_Error, NotificationKind.Error);

        private static void Show(string rus, string eng, System.Action<string> log, NotificationKind kind)
        {
            string message = Transl.Get(rus, eng ?? rus);
            log(message);
            try
            {
                PluginContext.Operations?.AddNotificationMessage(message, Source, kind);
            }
            catch (System.Exception ex)
            {
                Log_Error("Сообщение не показано: " + ex.Message);
            }
        }

        /// <summary>
        /// The lowercase hex SHA-1 of the text, as the server compares it.
        /// </summary>
        public static string Sha1(string text)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                StringBuilder result = new StringBuilder();
                foreach (byte value in sha1.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    result.Append(value.ToString("x2"));
                }
                return result.ToString();
            }
        }
    }
}
