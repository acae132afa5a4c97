/*
 * Hands files to the operating system share sheet through Xamarin.Essentials. Share(title, path)
 * picks a MIME type from the file extension and calls Share.RequestAsync. The two Car overloads
 * first copy each file into the share directory under a name derived from the car when the car has
 * a VIN, then share either that single copy or a zip of all the files. Share failures are logged
 * and swallowed only inside the Car overloads' try blocks. The title/path overload, the no-VIN
 * path of the single-file overload, and any copy or zip failure all let exceptions reach the
 * caller.
 */
using NLog;
using DortaVan.Files;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services
{
    public class ShareService : IShareService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IFilesZipper _filesZipper;

        public ShareService(
            IDirectoryPathFactory directoryPathFactory,
            IFilesZipper filesZipper)
        {
            _directoryPathFactory = directoryPathFactory;
            _filesZipper = filesZipper;
        }

        public async Task Share(string title, string filePath)
        {
            var contentType = GetContentType(filePath);

            // On tablets the share sheet is anchored to a zero-sized rectangle 20 units from the
            // top. On other devices Rectangle.Empty leaves the placement to the platform.
            var fileShareRequest = new ShareFileRequest
            {
                Title = title,

                File = string.IsNullOrEmpty(contentType)
                    ? new ShareFile(filePath)
                    : new ShareFile(filePath, contentType),

                PresentationSourceBounds = DeviceInfo.Idiom == DeviceIdiom.Tablet
                    ? new System.Drawing.Rectangle(0, 20, 0, 0)
                    : System.Drawing.Rectangle.Empty,
            };

            await Xamarin.Essentials.Share.RequestAsync(fileShareRequest);
        }

        public async Task Share(Car car, FileDescriptor[] files)
        {
            var zipFiles = new List<string>();

            foreach (var file in files)
            {
                // A car with a blank VIN has nothing to build a share name from, so the original
                // file goes into the zip as-is, without a copy.
                var filePath = file.GetFilePath(_directoryPathFactory);

                if (string.IsNullOrWhiteSpace(car.VIN))
                {
                    zipFiles.Add(filePath);
                    continue;
                }

                var shareName = file.ToShareName(car);
                var sharedFile = Path.Combine(_directoryPathFactory.GetSharePath(), shareName);

                // Overwrite is true, so a copy left in the share directory under the same share
                // name is replaced rather than causing an IOException.
                File.Copy(filePath, sharedFile, true);
                zipFiles.Add(sharedFile);
            }

            // The zip name is fixed, so every call writes to the same path in the share directory.
            var zipOutputPath = Path.Combine(_directoryPathFactory.GetSharePath(), "shared_maps.zip");
            _filesZipper.ZipFiles(zipFiles.ToArray(), zipOutputPath);

            try
            {
                // Only the share sheet call is guarded. Errors from File.Copy or ZipFiles above
                // propagate to the caller.
                await Share(AppResources.Logger_Share_Title, zipOutputPath);
            }
            catch (Exception ex) 
            {
                Logger.Error("Unable to share file [{file}]:\n{ex}", zipOutputPath, ex);
            }
        }
        /// <summary>
        /// Same renaming rule as the multi-file overload, but the single file is shared directly
        /// with no zip.
        /// </summary>
        public async Task Share(Car car, FileDescriptor file)
        {
            var filePath = file.GetFilePath(_directoryPathFactory);

            if (string.IsNullOrWhiteSpace(car.VIN))
            {
                // This path sits outside the try block, so a failing share here propagates instead
                // of being logged.
                await Share(AppResources.Logger_Share_Title, filePath);
                return;
            }

            var shareName = file.ToShareName(car);
            var sharedFile = Path.Combine(_directoryPathFactory.GetSharePath(), shareName);

            File.Copy(filePath, sharedFile, true);
            try
            {
                await Share(AppResources.Logger_Share_Title, sharedFile);
            }
            catch (Exception ex)
            {
                Logger.Error("Unable to share file [{file}]:\n{ex}", file, ex);
            }
        }

        /// <summary>
        /// Example: "Report.PDF" has the extension ".PDF", which trims and lowercases to "pdf" and
        /// returns application/pdf. Any other extension, or none, falls through to
        /// application/octet-stream.
        /// </summary>
        private string GetContentType(string filePath)
        {
            var extension = Path.GetExtension(filePath).TrimStart('.').ToLower();

            switch (extension)
            {
                case "pdf":
                    return "application/pdf";
                case "png":
                    return "image/png";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
