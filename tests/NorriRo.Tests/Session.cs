using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using NorriRo.Host;
using NorriRo.Models;
using Xamarin.Forms;
using Xunit;

namespace NorriRo.Tests
{
    // One run of the app as a user starts it: a stand-in server with its starting data on a free
    // port of this machine, the app's settings pointed at it, no member signed in, and App on the
    // stand-in host.
    public sealed class Session : IDisposable
    {
        public const string Email = "maria.rivera@example.com", Password = "Prueba123";

        readonly WebApplication server;
        public Screen Screen { get; private set; }

        public Session()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            server = ProxyServer.Start(url, Path.Combine(AppContext.BaseDirectory, "data.json"));
            Environment.SetEnvironmentVariable("NORRIRO_PROXY_URL", url);
            Xamarin.Essentials.StandIn.DataDirectory = Directory.CreateTempSubdirectory("norriro").FullName;
            Screen = Restart();
        }

        /// <summary>Starts the app again as a new process would: only the preferences stay.</summary>
        public Screen Restart()
        {
            var globals = Globals.Current;
            globals.UserID = 0;
            globals.MemberID = null;
            globals.FullName = null;
            globals.IsUserLoggedIn = false;
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            AppHost.AlertAnswers.Clear();
            return Screen = new Screen(AppHost.Start());
        }

        public string LastAlert { get { lock (AppHost.Alerts) return AppHost.Alerts.LastOrDefault(); } }

        /// <summary>Shows the screen until it holds the text, as a user waits for it.</summary>
        public async Task<string> See(string text)
        {
            var shown = "";
            for (var i = 0; i < 100; i++)
            {
                shown = Screen.Show();
                if (shown.Contains(text)) return shown;
                await Task.Delay(50);
            }
            Assert.Fail($"'{text}' never showed; last alert: {LastAlert}\n{shown}");
            return shown;
        }

        /// <summary>The number the screen gives the first target whose line holds the text.</summary>
        public int Number(string text)
        {
            var line = Screen.Show().Split('\n').First(l => l.Contains(text) && l.TrimStart().StartsWith("["));
            return int.Parse(line.TrimStart().Substring(1, line.TrimStart().IndexOf(']') - 1));
        }

        /// <summary>
        /// Takes a user's step while the app's server takes its request and answers nothing, then
        /// drops the request; true when the step was over within five seconds.
        /// </summary>
        public bool OverWhileUnanswered(Action step)
        {
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            var unanswering = new TcpListener(IPAddress.Loopback, 0);
            unanswering.Start();
            Environment.SetEnvironmentVariable("NORRIRO_PROXY_URL", $"http://127.0.0.1:{((IPEndPoint)unanswering.LocalEndpoint).Port}/");
            var over = Task.Run(step).Wait(TimeSpan.FromSeconds(5));
            unanswering.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(5)).GetAwaiter().GetResult().Close();
            unanswering.Stop();
            return over;
        }

        public void Fill(string text, string value) => Screen.Fill(Number(text), value);
        public void Tap(string text) => Screen.Tap(Number(text));

        public async Task SignIn(string email = Email, string password = Password)
        {
            await See("'Acceder'");
            Fill("entry 'Usuario", email);
            Fill("entry 'Contrase", password);
            Tap("'Acceder'");
            await See("Perfil");
            // Waits until the profile has loaded and built its card popup, so that no load of this
            // app is left running when the next one starts.
            var page = Screen.Current;
            var popup = (ContentView)typeof(Views.ProfilePage).GetProperty("cardPopUp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            await AccountTests.Until(() => popup.Content != null && !((ViewModels.ProfileViewModel)page.BindingContext).IsBusy);
        }

        public void Dispose()
        {
            server.StopAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("NORRIRO_PROXY_URL", null);
        }
    }
}
