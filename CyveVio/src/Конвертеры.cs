using System;
using System.Net.Http;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net.Http.Headers;
using System.Security.Cryptography;

namespace CyveVio
{
    /// <summary>
    /// Date helpers that build the strings the Date, DateFrom, DateTo and DateOne fields carry,
    /// since those fields are plain strings rather than DateTime.
    /// </summary>
    public static class Конвертеры
    {
        /// <summary>
        /// Ignores the time and the Kind of the value and always writes a fixed +03:00 offset, so
        /// 2024-05-07 14:30 becomes "2024-05-07T00:00:00.000+03:00".
        /// </summary>
        public static String braratroStart(this DateTime DateTime)
        {
            return String.Format($"{DateTime.Year}-{DateTime.Month:D2}-{DateTime.Day:D2}T00:00:00.000+03:00");
        }
        /// <summary>
        /// Same day as braratroStart but pinned to the last whole second, 23:59:59.000, so a day range
        /// built from braratroStart and braratroEnd covers the full day at +03:00.
        /// </summary>
        public static String braratroEnd(this DateTime DateTime)
        {
            return String.Format($"{DateTime.Year}-{DateTime.Month:D2}-{DateTime.Day:D2}T23:59:59.000+03:00");
        }
        /// <summary>
        /// Unlike braratroStart and braratroEnd, this keeps the time and writes the local machine's offset
        /// through "zzz", so the result depends on where it runs.
        /// </summary>
        public static String braratroFormat(this DateTime DateTime)
        {
            return DateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
        }
    }
}
