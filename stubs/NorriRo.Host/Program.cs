// Stand-in host: runs the app in a console. It prints the page on screen and takes commands.
using System;
using System.Threading;
using Xamarin.Forms;

namespace NorriRo.Host
{
    public static class Program
    {
        const string Help = "commands: show | menu | fill N text | tap N | back | yes (accept the next alert) | choose text (next action sheet) | quit";

        public static void Main(string[] args)
        {
            var screen = new Screen(AppHost.Start());
            Console.WriteLine(Help);
            Console.Write(screen.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(' ', 3);
                try
                {
                    switch (parts[0])
                    {
                        case "": case "show": break;
                        case "quit": return;
                        case "menu": screen.MenuShown = true; break;
                        case "back": screen.Current.Navigation.PopAsync(); break;
                        case "yes": AppHost.AlertAnswers.Enqueue(true); continue;
                        case "choose": AppHost.ActionSheetAnswers.Enqueue(line.Trim().Substring(7)); continue;
                        case "tap": screen.Tap(int.Parse(parts[1])); break;
                        case "fill": screen.Fill(int.Parse(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
                        default: Console.WriteLine(Help); continue;
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException || e is InvalidOperationException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + e.Message);
                    continue;
                }
                // The screen is redrawn only after a command and a fixed half-second wait, not
                // whenever the page changes as on a device.
                Thread.Sleep(500);
                Console.Write(screen.Show());
            }
        }
    }
}
