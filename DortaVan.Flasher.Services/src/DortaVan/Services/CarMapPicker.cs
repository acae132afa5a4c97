/*
 * Lets the user choose a calibration file with the platform file picker and registers it for a car
 * as a user custom file. Pick handles the picker and errors. CreateMapFileAsync reads the bytes
 * and decides from their length whether the file is encrypted. For an encrypted file it checks
 * that the file decrypts with the car's key. It then stores the raw bytes and their descriptor
 * through the files service under the car's fingerprint.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DortaVan.Files;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;
using Xamarin.Essentials;
using FileDescriptor = DortaVan.Flasher.Services.Cars.Files.FileDescriptor;

namespace DortaVan.Services
{
    public class CarMapPicker : ICarMapPicker
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IFileDecryptor _fileDecryptor;
        private readonly IFilesService _filesService;

        public CarMapPicker(IDirectoryPathFactory directoryPathFactory, IFileDecryptor fileDecryptor, IFilesService filesService)
        {
            _directoryPathFactory = directoryPathFactory;
            _fileDecryptor = fileDecryptor;
            _filesService = filesService;
        }
        
        /// <summary>
        /// Returns null when the user cancels or on any unexpected error; only DortaVanException
        /// reaches the caller.
        /// </summary>
        public async Task<FileDescriptor> Pick(Car car)
        {
            try
            {
                Logger.Info("Picking file");
                var fileResult = await FilePicker.PickAsync(new PickOptions
                    {
                        PickerTitle = "Select a calibration to import"
                    });
                
                // A null result means the user closed the picker without choosing a file.
                if (fileResult == null)
                    return null;
                
                Logger.Info("Choosed {FileName}", fileResult.FileName);
                return await CreateMapFileAsync(car, fileResult);
            }
            catch (DortaVanException ex)
            {
                Logger.Error(ex, "Picking file failed - business exception");
                throw ex;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Picking file failed");
                return null;
            }
        }

        private async Task<FileDescriptor> CreateMapFileAsync(Car car, FileResult fileResult)
        {
            // The id is a random number from 920000 to 989999, because the upper bound of Next is
            // exclusive.
            var id = new Random().Next(920000, 990000);
            var fileName = BuildFileName(car, fileResult);
            var fileContent = await GetRawContentAsync(fileResult);
            var md5 = fileContent.ComputeMd5Hex();
            
            // The expected plain size is 0x780000 bytes (7,864,320) for PPC and 0x800000 bytes
            // (8,388,608) for AURIX. Any other architecture gets 0.
            int expectedBinSize = car.EcuArchitecture == "PPC" ? 0x780000 : car.EcuArchitecture == "AURIX" ? 0x800000 : 0;
            // Any length other than the expected size counts as encrypted. For example, a
            // 7,864,320-byte PPC file is plain, but a PPC file of any other length is treated as
            // encrypted.
            var encrypted = fileContent.Length != expectedBinSize;

            // Both MD5 fields start as the hash of the bytes as picked, and the car's VIN serves
            // as the decryption key.
            FileDescriptor fileDescriptor = new()
            {
                Id = id,
                Filename = fileName,
                IsEncrypted = encrypted,
                Type = FileType.USER_CUSTOM,
                EncryptedFileMd5 = md5,
                IsChangeset = false,
                DecryptionKey = car.VIN,
                Md5 = md5
            };

            Logger.Info("Validate picked file[{fileName} {expectedBinSize} {encrypted}] descriptor...", fileDescriptor.Filename, expectedBinSize, encrypted);
            if (fileDescriptor.IsEncrypted)
            {
                var decryptedContent = await _fileDecryptor.Decrypt(fileDescriptor, fileContent);
                // A null result means the file could not be decrypted with this car's key. It is
                // raised as a business exception, which Pick passes on to its caller.
                if (decryptedContent == null)
                {
                    throw new DortaVanException(AppResources.Misc_FileInfo_WrongCarEncrypted);
                }

                // Md5 now describes the decrypted content, while EncryptedFileMd5 keeps the hash
                // of the bytes that are stored.
                fileDescriptor.Md5 = decryptedContent.ComputeMd5Hex();
            }
            
            // The picked bytes are stored as they were picked, encrypted or not. The decrypted
            // content is never stored.
            await _filesService.InsertFileDescriptorAsync(car.Fingerprint, fileContent, fileDescriptor);

            return fileDescriptor;
        }

        private string BuildFileName(Car car, FileResult fileResult)
        {
            return fileResult.FileName;
        }

        /// <summary>
        /// Copies the whole picked stream into memory and returns it as one array.
        /// </summary>
        private async Task<byte[]> GetRawContentAsync(FileResult fileResult)
        {
            var rawStream = await fileResult.OpenReadAsync();

            using var stream = new MemoryStream();
            
            rawStream.CopyTo(stream); 
            var bytes = stream.ToArray();
            
            stream.Dispose();
            
            return bytes;
        }
    }
}
