// Saves bytes in the Downloads folder of the app's external files (no permission needed there)
// and returns the file's path, or null when it could not.
using System;
using System.IO;
using NorriRo.Interfaces;

namespace NorriRo.Droid.Services
{
    public class DownloadFileService : IDownloadFileService
    {
        public string DownloadFile(string fileName, byte[] data)
        {
            try
            {
                var context = Android.App.Application.Context;
                var folder = context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads)?.AbsolutePath
                    ?? Path.Combine(context.FilesDir.AbsolutePath, "Downloads");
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
