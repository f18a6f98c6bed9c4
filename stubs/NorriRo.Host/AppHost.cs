// Stand-in host: gives Xamarin.Forms its console platform, registers the device services as the
// Android part does, answers alerts and action sheets from queues, and creates App.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NorriRo.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorriRo.Host
{
    public static class AppHost
    {
        /// <summary>Every alert and action sheet shown, as "title: message".</summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>Answers for the next two-button alerts (true: accept); when empty, cancel.</summary>
        public static ConcurrentQueue<bool> AlertAnswers { get; } = new ConcurrentQueue<bool>();

        /// <summary>Buttons to choose in the next action sheets; when empty, cancel.</summary>
        public static ConcurrentQueue<string> ActionSheetAnswers { get; } = new ConcurrentQueue<string>();

        static bool initialized;
        static readonly object Subscriber = new object();

        public static App Start()
        {
            if (!initialized)
            {
                initialized = true;
                // A device always has the app's documents folder, where the app saves its PDFs.
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
                Device.PlatformServices = new ConsolePlatformServices();
                Device.Info = new ConsoleDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<IAppSettingsHelper, AppSettingsHelper>();
                DependencyService.Register<IMultiMediaPickerService, MultiMediaPickerService>();
                DependencyService.Register<IContentViewService, ContentViewService>();
                DependencyService.Register<IDownloadFileService, DownloadFileService>();
                MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) =>
                {
                    Record($"{alert.Title}: {alert.Message}");
                    alert.SetResult(alert.Accept != null && AlertAnswers.TryDequeue(out var answer) && answer);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, sheet) =>
                {
                    Record($"{sheet.Title}: {string.Join(" | ", sheet.Buttons)}");
                    sheet.SetResult(ActionSheetAnswers.TryDequeue(out var button) ? button : sheet.Cancel);
                });
            }
            var app = new App();
            Enable(app.MainPage);
            return app;
        }

        /// <summary>Marks a page as drawn by a platform, as a renderer does, so its alerts are sent.</summary>
        public static void Enable(Page page) =>
            typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled)).SetValue(page, true);

        static void Record(string text)
        {
            lock (Alerts) Alerts.Add(text);
            Console.WriteLine("[alert] " + text);
        }

        class ConsoleDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }
    }
}
