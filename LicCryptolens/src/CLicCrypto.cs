using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace LicCryptolens
{
    /// <summary>
    /// The terminal a licence is asked for.
    /// </summary>
    public class TerminalInfo
    {
        public Guid TerminalID { get; set; }
        public string TerinalName { get; set; }
    }

    /// <summary>
    /// One installation's usage statistics, posted as JSON.
    /// </summary>
    public class StatsRequest
    {
        public string CompanyName { get; set; }
        public string CrmId { get; set; }
        public string LegalName { get; set; }
        public string BraratroUid { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public string TerminalID { get; set; }
        public string TerminalName { get; set; }
        public string ProgrmmName { get; set; }
        public string ProgrmmVersion { get; set; }
        public bool IsDemo { get; set; }
        public string Platform { get; set; }
        public string Currency { get; set; }
    }

    /// <summary>
    /// Licence check and usage statistics client. The servers' addresses are settings: the
    /// environment variables LICCRYPTOLENS_LICENCE_URL and LICCRYPTOLENS_STATS_URL.
    /// </summary>
    public class CLicCrypto
    {
        public const string LicenceUrlSetting = "LICCRYPTOLENS_LICENCE_URL";
        public const string StatsUrlSetting = "LICCRYPTOLENS_STATS_URL";

        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// The licence server's answer on a grant.
        /// </summary>
        public string OkText { get; private set; }

        /// <summary>
        /// Asks the licence server whether this installation holds a licence for the product on
        /// this terminal; throws with the server's reason when it does not.
        /// </summary>
        public void ChekLic(string braratroUid, string name, int productId, TerminalInfo terminalInfo)
        {
            string reply = Post(LicenceUrlSetting, new
            {
                BraratroUid = braratroUid,
                Name = name,
                ProductId = productId,
                terminalInfo.TerminalID,
                terminalInfo.TerinalName
            }).GetAwaiter().GetResult();
            JObject answer = JObject.Parse(reply);
            if (!(bool)answer["Granted"])
                throw new Exception((string)answer["Message"]);
            OkText = (string)answer["Message"];
        }

        /// <summary>
        /// Posts the statistics and returns the server's reply text.
        /// </summary>
        public Task<string> SendStats(StatsRequest request)
        {
            return Post(StatsUrlSetting, request);
        }

        private static async Task<string> Post(string setting, object body)
        {
            string url = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrWhiteSpace(url))
                throw new HttpRequestException("No server address is set in " + setting);
            using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"))
            using (var response = await Client.PostAsync(url, content).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The vendor folder of the front's configs path: its first folder below the user's or the
        /// common application-data folder; an empty string for a path elsewhere.
        /// </summary>
        public string ПолучитьПлатформуИзПути(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return "";
            foreach (var folder in new[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.CommonApplicationData })
            {
                string root = Environment.GetFolderPath(folder).TrimEnd('\\', '/');
                if (root.Length > 0 && path.Length > root.Length + 1 &&
                    path.StartsWith(root, StringComparison.OrdinalIgnoreCase) && (path[root.Length] == '\\' || path[root.Length] == '/'))
                    return path.Substring(root.Length + 1).Split('\\', '/')[0];
            }
            return "";
        }
    }
}
