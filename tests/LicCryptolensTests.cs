/*
 * Checks the licence client CLicCrypto against StandInServers. A statistics request must arrive in
 * the server log with its fields, and the server's reply must come back. A refused licence check
 * must surface as an exception carrying the server's message, with OkText left null.
 * ПолучитьПлатформуИзПути must return the folder name directly below ApplicationData, or an empty
 * string for any other path.
 */
using System;
using System.IO;
using System.Linq;
using LicCryptolens;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    public class LicCryptolensTests
    {
        /// <summary>
        /// IsDemo is true, so the test can check that a boolean field survives the trip to the
        /// server log.
        /// </summary>
        private static StatsRequest Request(string installation) => new StatsRequest
        {
            BraratroUid = installation,
            CompanyName = "Sample company",
            TerminalID = Guid.NewGuid().ToString(),
            ProgrmmName = "BioCheck",
            ProgrmmVersion = "3.14",
            IsDemo = true
        };

        [Fact]
        public void StatisticsReachTheServerWithTheirFieldsAndTheReplyComesBack()
        {
            var request = Request("installation-" + Guid.NewGuid());
            _ = StandInServers.Host;

            // "false" is the reply StandInServers gives for this request, and Result must carry it
            // back unchanged.
            Assert.Equal("false", new CLicCrypto().SendStats(request).Result);

            // The stats log holds one JSON object per line. Selecting on the unique installation
            // id finds this test's line even when other tests have logged first.
            var kept = File.ReadAllLines(StandInServers.Host.Stats.LogPath).Select(JObject.Parse)
                .Single(line => (string)line["BraratroUid"] == request.BraratroUid);
            Assert.Equal(request.TerminalID, (string)kept["TerminalID"]);
            Assert.Equal("3.14", (string)kept["ProgrmmVersion"]);
            Assert.True((bool)kept["IsDemo"]);
        }

        [Fact]
        public void LicenceCheckThrowsTheServersRefusal()
        {
            _ = StandInServers.Host;
            var licence = new CLicCrypto();
            // Assert.Throws demands exactly Exception, not a subclass, so the refusal must come as
            // a plain Exception whose message is the server's text.
            var error = Assert.Throws<Exception>(() => licence.ChekLic("uid-1", "Sample", 20894,
                new TerminalInfo { TerminalID = Guid.NewGuid(), TerinalName = "Bar" }));
            Assert.Equal("No licence for product 20894 on installation uid-1", error.Message);
            Assert.Null(licence.OkText);
        }

        [Fact]
        public void PlatformIsTheVendorFolderBelowApplicationData()
        {
            var licence = new CLicCrypto();
            var root = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            Assert.Equal("Vendor", licence.ПолучитьПлатформуИзПути(Path.Combine(root, "Vendor", "CashServer", "PluginConfigs")));
            Assert.Equal("", licence.ПолучитьПлатформуИзПути("/opt/Vendor/CashServer"));
            // With no separator, the path only begins with the ApplicationData path, for example
            // "...Roaming" + "Other/x". It must still give "".
            Assert.Equal("", licence.ПолучитьПлатформуИзПути(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "Other/x"));
        }
    }
}
