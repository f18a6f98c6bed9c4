// Lets the user pick several images of the device with the system picker. MainActivity hands the
// result to OnPicked, which copies each image into the app's cache and returns those files; a
// cancelled pick returns null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Webkit;
using NorriRo.Interfaces;
using NorriRo.Models.Helpers.MediaPicker;

namespace NorriRo.Droid.Services
{
    public class MultiMediaPickerService : IMultiMediaPickerService
    {
        /// <summary>
        /// MainActivity compares incoming results with this code before calling OnPicked.
        /// </summary>
        public const int RequestCode = 4701;
        /// <summary>
        /// The pending task is static because the static OnPicked, called from MainActivity, must
        /// finish the task that an instance started; only one pick is tracked at a time.
        /// </summary>
        static TaskCompletionSource<IList<MediaFile>> pending;

        public Task<IList<MediaFile>> PickPhotosAsync()
        {
            // Starting a new pick completes any earlier unfinished one with null, so its caller
            // does not wait forever.
            pending?.TrySetResult(null);
            var tcs = pending = new TaskCompletionSource<IList<MediaFile>>();
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.AddCategory(Intent.CategoryOpenable);
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            // The picker is started from the current activity, so its result comes back through
            // MainActivity.OnActivityResult.
            Xamarin.Essentials.Platform.CurrentActivity.StartActivityForResult(intent, RequestCode);
            return tcs.Task;
        }

        public static void OnPicked(Result resultCode, Intent data)
        {
            var tcs = pending;
            // The pending task is cleared before it is completed, so a second result for the same
            // pick finds nothing and returns.
            pending = null;
            if (tcs == null)
                return;
            // A cancelled pick, or a result with no data, completes with null rather than an empty
            // list.
            if (resultCode != Result.Ok || data == null)
            {
                tcs.TrySetResult(null);
                return;
            }
            // Copying runs on a worker thread; a failure while copying reaches the awaiting caller
            // as the task's exception.
            Task.Run(() =>
            {
                try { tcs.TrySetResult(Copy(data)); }
                catch (Exception ex) { tcs.TrySetException(ex); }
            });
        }

        static IList<MediaFile> Copy(Intent data)
        {
            var uris = new List<Android.Net.Uri>();
            // Several selected images arrive in ClipData and a single one in Data; with neither,
            // the list stays empty and an empty list is returned.
            if (data.ClipData != null)
                for (int i = 0; i < data.ClipData.ItemCount; i++)
                    uris.Add(data.ClipData.GetItemAt(i).Uri);
            else if (data.Data != null)
                uris.Add(data.Data);

            var resolver = Android.App.Application.Context.ContentResolver;
            var folder = Path.Combine(Android.App.Application.Context.CacheDir.AbsolutePath, "picked");
            // The folder is emptied at every pick, so files returned by an earlier pick are
            // deleted when the next pick is copied.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            var files = new List<MediaFile>();
            foreach (var uri in uris)
            {
                var mime = resolver.GetType(uri);
                // The extension comes from the content's MIME type, for example image/png gives
                // png; an unknown type gives a file with no extension.
                var extension = mime == null ? null : MimeTypeMap.Singleton.GetExtensionFromMimeType(mime);
                // Each copy gets a fresh GUID in "N" form, 32 hex digits without hyphens, so names
                // never clash within a pick.
                var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + (extension == null ? "" : "." + extension));
                using (var input = resolver.OpenInputStream(uri))
                using (var output = File.Create(path))
                    input.CopyTo(output);
                // Every copied file is marked as an image, since the picker only asks for image
                // types.
                files.Add(new MediaFile { Path = path, Type = MediaFileType.Image });
            }
            return files;
        }
    }
}
