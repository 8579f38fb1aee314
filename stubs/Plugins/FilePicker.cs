// Stand-in for Plugin.FilePicker: the phone's file picker. The user picks the file its caller sets beforehand in
// CrossFilePicker.FileToPick (used once); with nothing set the user cancels (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();

        /// <summary>Path of the file the user picks next; null = the user cancels.</summary>
        public static string FileToPick { get; set; }
    }

    internal sealed class FilePickerImplementation : IFilePicker
    {
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = CrossFilePicker.FileToPick;
            CrossFilePicker.FileToPick = null;
            return Task.FromResult(path == null ? null : new FileData
            {
                FilePath = path,
                FileName = Path.GetFileName(path),
                DataArray = File.ReadAllBytes(path)
            });
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData : IDisposable
    {
        public string FileName { get; internal set; }

        public string FilePath { get; internal set; }

        public byte[] DataArray { get; internal set; }

        public void Dispose()
        {
        }
    }
}
