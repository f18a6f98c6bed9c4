// Stand-in for Xamarin.Essentials (device features): Preferences are kept in a JSON file,
// Launcher, Browser, Map and Share print what they would open, and every permission is granted.
// Only the members that NorriRo calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>Where the stand-in writes what it would open, and where it keeps its files.</summary>
    public static class StandIn
    {
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>Every request the stand-in received, in order ("launcher: tel:...").</summary>
        public static List<string> Opened { get; } = new List<string>();

        public static string DataDirectory { get; set; } =
            Environment.GetEnvironmentVariable("NORRIRO_DATA") ?? Path.Combine(Path.GetTempPath(), "norriro");

        internal static void Record(string what)
        {
            lock (Opened) Opened.Add(what);
            Output.WriteLine("[device] " + what);
        }
    }

    public static class Preferences
    {
        static readonly object Gate = new object();

        static string FilePath => Path.Combine(StandIn.DataDirectory, "preferences.json");

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(StandIn.DataDirectory);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static string Get(string key, string defaultValue)
        {
            lock (Gate) return Load().TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static bool Get(string key, bool defaultValue)
        {
            lock (Gate) return Load().TryGetValue(key, out var v) && v != null ? bool.Parse(v) : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                if (value == null) values.Remove(key); else values[key] = value;
                Save(values);
            }
        }

        public static void Set(string key, bool value) => Set(key, value.ToString());

        public static void Clear()
        {
            lock (Gate) Save(new Dictionary<string, string>());
        }
    }

    public static class VersionTracking
    {
        /// <summary>
        /// A fixed version in this stub; Xamarin.Essentials reports the version of the installed
        /// app.
        /// </summary>
        public static string CurrentVersion => "1.0";
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }
    }

    public class FileBase
    {
        public FileBase(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class OpenFileRequest
    {
        public OpenFileRequest(string title, ReadOnlyFile file) { Title = title; File = file; }
        public string Title { get; set; }
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(new Uri(uri));

        /// <summary>
        /// Any absolute URI counts as openable here, whereas Xamarin.Essentials asks the device
        /// whether some app can handle it.
        /// </summary>
        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri.IsAbsoluteUri);

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            StandIn.Record("launcher: " + uri.OriginalString);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (!File.Exists(request.File.FullPath)) throw new FileNotFoundException(request.File.FullPath);
            StandIn.Record("open file: " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        /// <summary>
        /// The launch mode is ignored in this stub; Xamarin.Essentials uses it to choose between an
        /// in-app browser and the external one.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            StandIn.Record("browser: " + uri.OriginalString);
            return Task.FromResult(true);
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>Looks addresses up in geocode.tsv of the data folder ("address TAB lat,lon" a line), else in the
    /// one shipped beside this stand-in.</summary>
    public static class Geocoding
    {
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            var found = new List<Location>();
            var file = Path.Combine(StandIn.DataDirectory, "geocode.tsv");
            if (!File.Exists(file)) file = Path.Combine(Path.GetDirectoryName(typeof(Geocoding).Assembly.Location), "geocode.tsv");
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 2 || !string.Equals(parts[0].Trim(), address?.Trim(), StringComparison.OrdinalIgnoreCase)) continue;
                    var coord = parts[1].Split(',');
                    found.Add(new Location(double.Parse(coord[0], System.Globalization.CultureInfo.InvariantCulture),
                        double.Parse(coord[1], System.Globalization.CultureInfo.InvariantCulture)));
                }
            return Task.FromResult<IEnumerable<Location>>(found);
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location)
        {
            StandIn.Record(FormattableString.Invariant($"map: {location.Latitude},{location.Longitude}"));
            return Task.CompletedTask;
        }
    }

    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Uri { get; set; }
        public string Subject { get; set; }
    }

    public class ShareFileRequest : ShareRequestBase
    {
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            StandIn.Record($"share text: {request.Title} {request.Text} {request.Uri}".TrimEnd());
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            if (!System.IO.File.Exists(request.File.FullPath)) throw new FileNotFoundException(request.File.FullPath);
            StandIn.Record("share file: " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();
    }

    public static class MainThread
    {
        /// <summary>
        /// The action runs at once on the calling thread in this stub, whereas Xamarin.Essentials
        /// queues it to the main thread when called from another thread.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => action();
    }
}
