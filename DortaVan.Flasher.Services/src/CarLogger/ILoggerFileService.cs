/*
 * Manages log files per car, keyed by VIN: listing names, reading content with attributes,
 * renaming, deleting, and opening a scope for writing. A scope is opened with the connected car,
 * its flash history item, the header names and a file name, and is then written through
 * ILoggerFileScope.AppendFile.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Cars.FlashHistory;

namespace DortaVan.Flasher.Services.CarLogger
{
    public interface ILoggerFileService
    {
        Task<(byte[] cnt, LoggerFileAttributes attrs)> GetFile(string vin, string filename);
        Task<IReadOnlyList<string>> GetLogFileNamesAsync(string vin);
        Task DeleteLogFilesAsync(string vin, params string[] names);
        Task RenameAsync(string vin, string oldFilename, string newFilename);
        Task DeleteAsync(string vin, string option);
        Task<ILoggerFileScope> CreateLoggerFileScopeAsync(Car connectedCar, FlashHistoryItem history, List<string> headers, string filename);
    }
}
