// Stand-ins for the device services that the Android part registers: the app settings screen, the
// gallery picker (image files of the folder NORRIRO_PICKER_DIR), a view's picture (no renderer
// here: a one-pixel PNG) and the download folder (under Xamarin.Essentials.StandIn.DataDirectory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NorriRo.Interfaces;
using NorriRo.Models.Helpers.MediaPicker;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorriRo.Host
{
    public class AppSettingsHelper : IAppSettingsHelper
    {
        public void OpenAppSettings() => Console.WriteLine("[device] app settings opened");
    }

    public class MultiMediaPickerService : IMultiMediaPickerService
    {
        static readonly string[] Images = { ".png", ".jpg", ".jpeg" };

        public Task<IList<MediaFile>> PickPhotosAsync()
        {
            var folder = Environment.GetEnvironmentVariable("NORRIRO_PICKER_DIR");
            // Hands back every png or jpeg of the folder, in path order, with no choice by a user;
            // an unset or missing folder gives an empty list.
            IList<MediaFile> files = folder == null || !Directory.Exists(folder) ? new List<MediaFile>()
                : Directory.GetFiles(folder).Where(f => Images.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f)
                    .Select(f => new MediaFile { Path = f, Type = MediaFileType.Image }).ToList();
            return Task.FromResult(files);
        }
    }

    public class ContentViewService : IContentViewService
    {
        public static readonly byte[] OnePixelPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        /// <summary>
        /// The same one-pixel PNG for every non-null view, whatever it shows.
        /// </summary>
        public byte[] ConvertContentView(ContentView view) => view == null ? null : OnePixelPng;
    }

    public class DownloadFileService : IDownloadFileService
    {
        public string DownloadFile(string fileName, byte[] data)
        {
            try
            {
                var folder = Path.Combine(StandIn.DataDirectory, "Downloads");
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, fileName);
                File.WriteAllBytes(path, data);
                return path;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
