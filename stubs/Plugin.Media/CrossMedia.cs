// Stand-in for Plugin.Media: a camera that "takes" the image files of the folder named by the
// setting NORRIRO_CAMERA_DIR, one a shot in name order; without that folder there is no camera.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new StandInMedia();
    }

    class StandInMedia : IMedia
    {
        int shots;

        static string Folder => Environment.GetEnvironmentVariable("NORRIRO_CAMERA_DIR");

        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => Folder != null && Directory.Exists(Folder);

        public bool IsTakePhotoSupported => IsCameraAvailable;

        /// <summary>
        /// Only options.Name is read; the real plugin uses the size, quality, rotation and metadata
        /// options to process the photo, while this stub hands back the folder's file unchanged.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var files = Directory.GetFiles(Folder).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            if (files.Length == 0) return Task.FromResult<MediaFile>(null);
            var path = files[shots++ % files.Length];
            Console.WriteLine($"[camera] {options.Name}: {path}");
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public enum PhotoSize { Small, Medium, Large, Full, Custom }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public bool SaveMetaData { get; set; }
        public int CompressionQuality { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CustomPhotoSize { get; set; }
        public bool RotateImage { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }
}
