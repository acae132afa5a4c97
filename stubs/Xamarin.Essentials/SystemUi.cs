// Stands in for Xamarin.Essentials' Launcher, Share, Clipboard, FilePicker, Vibration and FileSystem: what the phone
// does outside the app goes to the host's system UI (shown as text; a picked file is a path the user gives).
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            SystemUi.Show("open " + uri);
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            SystemUi.Show("copied to clipboard: " + text);
            return Task.CompletedTask;
        }
    }

    public static class Vibration
    {
        public static void Vibrate(double duration) => SystemUi.Show($"vibrate {duration} ms");
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public ShareFile(string fullPath, string contentType) : this(fullPath) => ContentType = contentType;

        public string FullPath { get; }
        public string FileName { get; }
        public string ContentType { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
        public System.Drawing.Rectangle PresentationSourceBounds { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request?.File == null)
                throw new ArgumentException("A file to share is required.", nameof(request));
            if (!File.Exists(request.File.FullPath))
                throw new FileNotFoundException("The file to share does not exist.", request.File.FullPath);
            SystemUi.Show($"share {request.Title}: {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }
        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class FilePicker
    {
        /// <summary>Null when the user cancels.</summary>
        public static async Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = await SystemUi.PickFileAsync(options?.PickerTitle ?? "Pick a file");
            if (path == null)
                return null;
            if (!File.Exists(path))
                throw new FileNotFoundException("The picked file does not exist.", path);
            return new FileResult(Path.GetFullPath(path));
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Path.Combine(Application.DataDirectory, "files");

        public static string CacheDirectory => Path.Combine(Application.DataDirectory, "cache");
    }
}
