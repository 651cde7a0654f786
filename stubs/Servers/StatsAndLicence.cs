// STAND-IN: the statistics server and the licence server that LicCryptolens.CLicCrypto calls.
// Not the real servers. The statistics server keeps each request it receives as a line in a file
// and answers "true" (deactivated) only for an installation in its deactivation list; the licence
// server always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public sealed class StatsServer
    {
        private readonly object sync = new object();
        public readonly string LogPath;
        private readonly HashSet<string> deactivated;

        public StatsServer(string logPath, IEnumerable<string> deactivated)
        {
            LogPath = logPath;
            this.deactivated = new HashSet<string>(deactivated);
        }

        public string Answer(string body)
        {
            var request = JObject.Parse(body);
            lock (sync)
                File.AppendAllText(LogPath, request.ToString(Formatting.None) + Environment.NewLine);
            return deactivated.Contains((string)request["BraratroUid"] ?? "") ? "true" : "false";
        }
    }

    public static class LicenceServer
    {
        public static string Answer(string body)
        {
            var request = JObject.Parse(body);
            return new JObject
            {
                ["Granted"] = false,
                ["Message"] = "No licence for product " + (string)request["ProductId"] + " on installation " + (string)request["BraratroUid"]
            }.ToString(Formatting.None);
        }
    }
}
