using System;
using System.IO;
using Logger;

namespace Example
{
    /// <summary>
    /// The short examples: each first argument names one program (see README).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "log":
                    Log.LogsFolderPath = Path.Combine(Environment.CurrentDirectory, "Logs");
                    Log.Info(args.Length > 1 ? args[1] : "Example line");
                    Console.WriteLine("Written to " + Path.Combine(Log.LogsFolderPath, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
                    return 0;
                default:
                    Console.WriteLine("usage: Example.exe log [text]");
                    return 1;
            }
        }
    }
}
