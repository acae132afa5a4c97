/*
 * Fluent builder for log file names: New starts a name, and each Include call adds car, timestamp
 * or flash history data and returns the builder for chaining. Create returns the finished string.
 */
using System;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.CarLogger
{
    public interface ILoggerFileNameFactory
    {
        ILoggerFileNameFactory New();
        ILoggerFileNameFactory IncludeCar(Car car);
        ILoggerFileNameFactory IncludeTimeStamp(DateTime dateTime);
        ILoggerFileNameFactory IncludeFlashHistoryItem(FlashHistoryItem flashHistoryItem);
        string Create();
    }
}
