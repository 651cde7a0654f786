// STAND-IN: the servers that cannot be had here, in one small program on 127.0.0.1 only.
// It plays the braratro server (the XML API that CyveVio.TelveLor calls, under /resto/), the
// statistics server (/stats) and the licence server (/licence) that LicCryptolens calls. Not the
// real servers: a plain replacement that answers from a data file and keeps what callers write in
// memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        /// <summary>
        /// Servers.exe &lt;port&gt; &lt;data.xml&gt; [deactivated installation ...]: serves until the
        /// process is stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Servers.exe <port> <data.xml> [deactivated installation ...]");
                return 1;
            }
            var host = Start(int.Parse(args[0]), args[1], args.Skip(2));
            Console.WriteLine("Statistics requests are kept in " + host.Stats.LogPath);
            Console.WriteLine("Listening on " + host.Prefix);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public static Host Start(int port, string dataPath, IEnumerable<string> deactivated)
        {
            return new Host(port, new BraratroServer(dataPath),
                new StatsServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stats-requests.log"), deactivated));
        }
    }

    /// <summary>
    /// One HttpListener on 127.0.0.1 that hands each request to the server owning its path.
    /// </summary>
    public sealed class Host : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Prefix;
        public readonly BraratroServer Braratro;
        public readonly StatsServer Stats;

        public Host(int port, BraratroServer braratro, StatsServer stats)
        {
            Braratro = braratro;
            Stats = stats;
            Prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            int status = 200;
            string answer;
            try
            {
                if (request.Url.AbsolutePath == "/stats")
                    answer = Stats.Answer(body);
                else if (request.Url.AbsolutePath == "/licence")
                    answer = LicenceServer.Answer(body);
                else
                    answer = Braratro.Answer(request.HttpMethod, request.Url.AbsolutePath, request.QueryString["methodName"], request.Headers, body, out status);
            }
            catch (Exception ex)
            {
                status = 500;
                answer = BraratroServer.Failure(ex.Message);
            }
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = answer.StartsWith("<") ? "text/xml; charset=utf-8" : answer.StartsWith("{") ? "application/json" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
