// Stands in for the Android runtime's start of the app: the console shell around AndroidRuntime and HostScreen.
// Settings the app reads from its preferences come from the command line (see Settings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AndroidHost
{
    public static class Program
    {
        /// <summary>Command-line options and the preference keys they set before the app starts.</summary>
        public static readonly IReadOnlyDictionary<string, string> Settings = new Dictionary<string, string>
        {
            ["--backend"] = "backend_url",
            ["--shop"] = "shop_url",
            ["--logs-cloud"] = "logs_cloud_url",
            ["--spoolstreet"] = "spoolstreet_url",
            ["--enet"] = "dev_mode_enet_ip",
        };

        public static int Main(string[] args)
        {
            var data = Path.GetFullPath("DortaVanData");
            var preferences = new List<(string Key, string Value)>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                    data = Path.GetFullPath(args[i + 1]);
                else if (Settings.TryGetValue(args[i], out var key))
                    preferences.Add((key, args[i + 1]));
                else
                {
                    Console.Error.WriteLine($"usage: AndroidHost [--data DIR] {string.Join(" ", Settings.Keys.Select(k => $"[{k} VALUE]"))}");
                    return 2;
                }
            }
            Android.App.Application.DataDirectory = data;
            foreach (var (key, value) in preferences)
                Xamarin.Essentials.Preferences.Set(key, value);
            var screen = AndroidRuntime.Start(data, () => new DortaVan.Droid.DortaVanApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer),
                () => new DortaVan.Droid.MainActivity());
            return Run(screen);
        }

        /// <summary>tap N, type N text, back, answer BUTTON [text], show, quit.</summary>
        public static int Run(HostScreen screen)
        {
            while (true)
            {
                screen.WaitForIdle();
                Console.Write(screen.Render());
                if (screen.Closed)
                    return 0;
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    return 0;
                var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (parts.FirstOrDefault())
                    {
                        case "tap" when parts.Length == 2:
                            screen.Tap(int.Parse(parts[1]));
                            break;
                        case "type" when parts.Length >= 2:
                            screen.Type(int.Parse(parts[1]), parts.Length == 3 ? parts[2] : "");
                            break;
                        case "back":
                            screen.Back();
                            break;
                        case "answer" when parts.Length >= 2:
                            screen.Answer(parts[1], parts.Length == 3 ? parts[2] : null);
                            break;
                        case "show":
                            break;
                        default:
                            Console.WriteLine("commands: tap N | type N text | back | answer BUTTON [text] | show | quit");
                            break;
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidOperationException)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
