/*
 * Runs BioCheck in two hosts. Front reads a terminal JSON file into an InMemoryFront, installs it,
 * creates the plugin and a FrontScreen, and then reads console commands: press a plugin menu
 * button, log in a user, change culture, or stop. Popups read their answers through PopupAnswers,
 * so while one is waiting the next console line goes to it instead of being parsed as a command.
 * Office puts BioChekOfficePlugin's first tab page into a plain form and ties the page's LoadData
 * and Closed to the form's Shown and FormClosed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BioCheckNS;
using Newtonsoft.Json;
using Resto.BackApi.Core;
using Resto.Front.Api.InMemory;

namespace Example
{
    /// <summary>
    /// The hosts' part, and no more: the front loads BioCheck into the in-memory front; the office
    /// shows BioChekOfficePlugin's tab page in a window.
    /// </summary>
    public static class Hosts
    {
        /// <summary>
        /// The terminal file: the front's data (see README).
        /// </summary>
        private class TerminalFile
        {
            /// <summary>
            /// Keys missing from the JSON keep these initial values, since deserialisation only
            /// sets the keys it finds.
            /// </summary>
            public FrontTerminal Terminal { get; set; } = new FrontTerminal();
            public FrontRestaurant Restaurant { get; set; } = new FrontRestaurant();
            /// <summary>
            /// Must be a culture name that GetCultureInfo accepts; any other name throws while the
            /// front is being built.
            /// </summary>
            public string Culture { get; set; } = "en-US";
            /// <summary>
            /// A relative path is resolved against the current directory.
            /// </summary>
            public string ConfigsDirectory { get; set; } = "front-configs";
            public string Version { get; set; } = "8.0";
            public List<FrontRole> Roles { get; set; } = new List<FrontRole>();
            public List<FrontUser> Users { get; set; } = new List<FrontUser>();
            public Guid? CurrentUser { get; set; }
        }

        /// <summary>
        /// Popup answers: a line of standard input goes to the popup that waits for it.
        /// </summary>
        private sealed class PopupAnswers : TextReader
        {
            private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
            /// <summary>
            /// Counts ReadLine calls that are blocked, or about to block, waiting for a line.
            /// </summary>
            private int waiting;

            public bool Waiting => Volatile.Read(ref waiting) > 0;

            public void Answer(string line) => lines.Add(line);

            public override string ReadLine()
            {
                // The count goes up before Take blocks, so Waiting is already true while the popup
                // waits, and the finally lowers it even if Take throws.
                Interlocked.Increment(ref waiting);
                try
                {
                    return lines.Take();
                }
                finally
                {
                    Interlocked.Decrement(ref waiting);
                }
            }
        }

        public static int Front(string[] args)
        {
            // args[0] is "front" and args[1] is the terminal file.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe front <terminal.json>");
                return 1;
            }
            var file = JsonConvert.DeserializeObject<TerminalFile>(File.ReadAllText(args[1]));
            var front = new InMemoryFront
            {
                Terminal = file.Terminal,
                Restaurant = file.Restaurant,
                Culture = System.Globalization.CultureInfo.GetCultureInfo(file.Culture),
                ConfigsDirectory = Path.GetFullPath(file.ConfigsDirectory),
                Version = file.Version,
                Roles = file.Roles,
                Users = file.Users
            };
            // A CurrentUser that is null or not among Users leaves the front with no user logged
            // in.
            front.CurrentUser = front.Users.FirstOrDefault(u => u.Id == file.CurrentUser);
            // Creates the folder if it is absent; an existing folder is left as it is.
            Directory.CreateDirectory(front.ConfigsDirectory);
            front.Install();

            var answers = new PopupAnswers();
            var viewManager = new ViewManager(front, answers);
            BioCheck plugin;
            // If the plugin fails to start, the message is printed and the host exits with 1
            // before any screen starts.
            try
            {
                plugin = new BioCheck();
            }
            catch (Exception ex)
            {
                Console.WriteLine("The plugin did not start: " + ex.Message);
                return 1;
            }
            var screen = FrontScreen.Start(front);
            Console.WriteLine("Commands: press <button number> | user <name> | culture <name> | stop; while a popup waits, a line answers it.");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Checked before parsing, so a popup's answer is never run as a command.
                if (answers.Waiting)
                {
                    answers.Answer(line);
                    continue;
                }
                // Splits at the first space only: "press 2" gives argument "2", and "user Ann Lee"
                // keeps "Ann Lee" whole. An empty line gives [""], which the "" case skips.
                var words = line.Trim().Split(new[] { ' ' }, 2);
                string argument = words.Length > 1 ? words[1].Trim() : "";
                switch (words[0])
                {
                    case "press":
                        // The front calls a plugin's menu button on a UI thread of its own.
                        if (int.TryParse(argument, out int number) && number >= 1 && number <= front.MenuButtons.Count)
                        {
                            // Buttons are typed from 1, while PressButton takes a 0-based index,
                            // so "press 1" presses index 0. Being a background thread, an
                            // unfinished press does not keep the process alive.
                            var thread = new Thread(() => front.PressButton(number - 1, viewManager)) { IsBackground = true };
                            // The thread is single-threaded apartment, which WinForms dialogs
                            // need.
                            thread.SetApartmentState(ApartmentState.STA);
                            thread.Start();
                            // Gives a popup the chance to ask before the next line is read.
                            thread.Join(500);
                        }
                        else
                        {
                            Console.WriteLine("no button " + argument);
                        }
                        break;
                    case "user":
                        var user = front.Users.FirstOrDefault(u => u.Name == argument);
                        if (user == null)
                            Console.WriteLine("no user " + argument);
                        else
                            front.LogIn(user);
                        break;
                    case "culture":
                        front.ChangeCulture(argument);
                        break;
                    case "stop":
                        // "stop" disposes the plugin and closes the screen; reaching the end of
                        // input only disposes the plugin.
                        plugin.Dispose();
                        screen.CloseScreen();
                        return 0;
                    case "":
                        break;
                    default:
                        Console.WriteLine("unknown command " + words[0]);
                        break;
                }
            }
            plugin.Dispose();
            return 0;
        }

        public static int Office()
        {
            var plugin = new BioChekOfficePlugin();
            MenuGroup group = plugin.MenuGroup;
            // The group's first item must be a MenuItem with a tab page, or this cast throws.
            var page = ((Resto.BackApi.Core.MenuItem)group.Items[0]).TabPage;
            var control = page.CreateControl();
            var window = new Form { Text = group.Name + " - " + page.GetTabPageId(), Width = 900, Height = 600 };
            window.Controls.Add(control);
            // Data is loaded only once the window is shown, so the control already exists on
            // screen.
            window.Shown += (sender, e) => page.LoadData(control);
            window.FormClosed += (sender, e) => page.Closed(control);
            // Blocks until the window is closed, which runs page.Closed first.
            Application.Run(window);
            return 0;
        }
    }
}
