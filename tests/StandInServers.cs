using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Servers;

namespace Security.Tests
{
    /// <summary>
    /// The stand-in servers, started once in the test run on a free loopback port with the sample
    /// data plus a sales document whose sum is malformed (dated 2001, apart from the sample's), and
    /// one deactivated installation; the LicCryptolens settings point at them.
    /// </summary>
    public static class StandInServers
    {
        private static readonly Lazy<Host> host = new Lazy<Host>(() =>
        {
            var data = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"));
            data.Root.Element("documents").Add(new XElement("i",
                new XElement("documentID", "d0000000-0000-0000-0000-000000002001"),
                new XElement("date", "2001-06-01T10:00:00.000+03:00"),
                new XElement("type", "SALES_DOCUMENT"),
                new XElement("processed", "false"),
                new XElement("sumWithoutNds", "10"),
                new XElement("sum", "12,5x")));
            var path = Path.Combine(Path.GetTempPath(), "braratro-" + Guid.NewGuid().ToString("N") + ".xml");
            data.Save(path);
            var started = Servers.Program.Start(FreePort(), path, new[] { DeactivatedInstallation });
            Environment.SetEnvironmentVariable("LICCRYPTOLENS_STATS_URL", started.Prefix + "stats");
            Environment.SetEnvironmentVariable("LICCRYPTOLENS_LICENCE_URL", started.Prefix + "licence");
            return started;
        });

        public const string DeactivatedInstallation = "deactivated-installation";

        public static string Url => host.Value.Prefix.TrimEnd('/');

        public static Host Host => host.Value;

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
