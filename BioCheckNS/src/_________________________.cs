/*
 * Holds the shared language switch: `Transl.Get` returns the Russian or English text depending on
 * `IsRus`.
 */
using Newtonsoft.Json;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Net.Security;

namespace BioCheckNS.Конфиг_Плагина_и_Название {
    public static partial class Конфиг_Плагина_и_Название {

        #region Доработки для Overflow free СКУД

        public class Transl {
            public static bool IsRus;

            /// <summary>
            /// Both texts must be supplied. Only the one matching `IsRus` is returned.
            /// </summary>
            public static string Get(string ru, string en) {
                return IsRus ? ru : en;
            }
        }
        #endregion
    }
}
