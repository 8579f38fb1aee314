// Stand-in for Plugin.Media: the gallery and the camera. The user's pick is the file its caller sets beforehand
// (CrossMedia.PhotoToPick for the gallery, CrossMedia.PhotoToTake for the image the camera takes); each is used once.
// With nothing set the user cancels (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();

        /// <summary>Path of the photo the user picks from the gallery next; null = the user cancels.</summary>
        public static string PhotoToPick { get; set; }

        /// <summary>Path of the image the camera takes next; null = the user cancels.</summary>
        public static string PhotoToTake { get; set; }

        /// <summary>Whether the phone has a camera (it has, unless set otherwise).</summary>
        public static bool IsCameraAvailable { get; set; } = true;
    }

    internal sealed class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => CrossMedia.IsCameraAvailable;

        public bool IsTakePhotoSupported => CrossMedia.IsCameraAvailable;

        public Task<MediaFile> PickPhotoAsync()
        {
            var path = CrossMedia.PhotoToPick;
            CrossMedia.PhotoToPick = null;
            return Task.FromResult(path == null ? null : new MediaFile(path));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var taken = CrossMedia.PhotoToTake;
            CrossMedia.PhotoToTake = null;
            if (taken == null)
                return Task.FromResult<MediaFile>(null);

            // The camera saves the photo in the app's pictures folder, under the directory and name asked for.
            var pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "Pictures");
            var path = Path.Combine(pictures, options.Directory ?? string.Empty, options.Name ?? Path.GetFileName(taken));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(taken, path, true);
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<MediaFile> PickPhotoAsync();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class MediaFile : IDisposable
    {
        internal MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>A new stream over the file each time.</summary>
        public Stream GetStream() => new MemoryStream(File.ReadAllBytes(Path));

        public void Dispose()
        {
        }
    }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public enum PhotoSize
    {
        Large
    }

    public class MediaPermissionException : Exception
    {
    }
}
