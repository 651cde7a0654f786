/*
 * Entry point that picks one of four small programs by the first argument: write a log line, call
 * a TelveLor method by name, or run the front or office host. Anything else prints the usage and
 * returns 1. The TelveLor path finds a method by reflection, converts the remaining string
 * arguments to its parameter types, fills left-out optional parameters with their defaults, and
 * prints the result as indented JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CyveVio;
using Logger;
using Newtonsoft.Json;

namespace Example
{
    /// <summary>
    /// The short examples: each first argument names one program (see README).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments this switches on "", which falls to the usage text.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "log":
                    // The folder is set before Log.Info, so the line is written under the current
                    // directory's Logs.
                    Log.LogsFolderPath = Path.Combine(Environment.CurrentDirectory, "Logs");
                    Log.Info(args.Length > 1 ? args[1] : "Example line");
                    // The printed path is built here from today's date, as yyyy-MM-dd.log in that
                    // folder.
                    Console.WriteLine("Written to " + Path.Combine(Log.LogsFolderPath, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
                    return 0;
                case "telvelor":
                    return CallTelveLor(args);
                case "front":
                    // BioCheck's sync thread is a foreground thread: the host ends the process.
                    Environment.Exit(Hosts.Front(args));
                    // Not reached: Environment.Exit does not return.
                    return 0;
                case "office":
                    return Hosts.Office();
                default:
                    Console.WriteLine("usage: Example.exe log [text]");
                    Console.WriteLine("       Example.exe telvelor <server> <login> <password> <method> [arguments...]");
                    Console.WriteLine("       Example.exe front <terminal.json>");
                    Console.WriteLine("       Example.exe office");
                    return 1;
            }
        }

        /// <summary>
        /// Connects a TelveLor, calls the public method of that name whose parameter count fits the
        /// arguments (trailing optional ones left out), and prints what it returns as JSON.
        /// </summary>
        private static int CallTelveLor(string[] args)
        {
            // Needs the server, login, password and method name in args[1] to args[4].
            if (args.Length < 5)
            {
                Console.WriteLine("usage: Example.exe telvelor <server> <login> <password> <method> [arguments...]");
                return 1;
            }
            // Everything after the method name becomes the method's arguments, in order.
            var given = args.Skip(5).ToArray();
            try
            {
                using (var api = new TelveLor(args[1], args[2], args[3]))
                {
                    // Takes the first public method with that name that has at least as many
                    // parameters as were given and only optional ones after those. For example,
                    // M(Guid id, bool full = false) matches one or two arguments but not zero.
                    // Among overloads, the first one in reflection order wins.
                    var method = typeof(TelveLor).GetMethods().FirstOrDefault(m => m.Name == args[4]
                        && m.GetParameters().Length >= given.Length
                        && m.GetParameters().Skip(given.Length).All(p => p.IsOptional));
                    if (method == null)
                    {
                        Console.WriteLine("TelveLor has no method " + args[4] + " taking " + given.Length + " arguments");
                        return 1;
                    }
                    var parameters = method.GetParameters();
                    // Given positions are converted from text; left-out optional parameters get
                    // their declared defaults.
                    var values = parameters.Select((p, i) => i < given.Length ? Convert(given[i], p.ParameterType) : p.DefaultValue).ToArray();
                    var result = method.Invoke(api, values);
                    Console.WriteLine(method.ReturnType == typeof(void) ? "done" : JsonConvert.SerializeObject(result, Formatting.Indented));
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the called method arrive wrapped in
                // TargetInvocationException, so the inner message is shown. Conversion errors such
                // as FormatException are shown as they are.
                Console.WriteLine("error: " + ((ex as System.Reflection.TargetInvocationException)?.InnerException ?? ex).Message);
                return 1;
            }
            return 0;
        }

        private static object Convert(string text, Type type)
        {
            // Nullable parameters are converted to their underlying type, so DateTime? parses like
            // DateTime and a null is never produced.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(Guid)) return Guid.Parse(text);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            // Comma-separated, with empty entries dropped: "a,,b" gives two Guids, and any other
            // text throws FormatException.
            if (type == typeof(List<Guid>)) return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToList();
            // Accepts a member name, case-sensitively, or a number as text.
            if (type.IsEnum) return Enum.Parse(type, text);
            // Invariant culture means "1.5" parses as one and a half whatever the machine's
            // culture is.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
