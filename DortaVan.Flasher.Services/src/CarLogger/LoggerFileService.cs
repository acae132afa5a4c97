/*
 * Manages CSV log files on disk together with per-file attributes cached as one collection under a
 * single key. Each file operation looks in the car's folder first and then in the general logger
 * folder. Attribute changes read the whole collection, change it and write it all back, with an
 * empty collection used when nothing is cached. CreateLoggerFileScopeAsync opens the writing scope
 * and records the new file's attributes; rename and delete keep those attributes in step.
 */
using DortaVan.Files;
using DortaVan.Cache;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger
{
	public class LoggerFileService : ILoggerFileService
	{
		//static fields
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		private const string LoggerFileAttributesCacheKey = "LoggerFileAttributes";

		
		//instance fields
		private readonly ICacheService _cacheService;
		private readonly IDirectoryPathFactory _directoryPathFactory;


		//constructors
		public LoggerFileService(ICacheService cacheService, IDirectoryPathFactory directoryPathFactory)
		{
			_cacheService = cacheService;
			_directoryPathFactory = directoryPathFactory;
		}


		//instance methods
		public async Task DeleteLogFilesAsync(string vin, params string[] names)
        {
			foreach (var name in names)
            {
				// The car's folder is checked first, so a name present in both folders is resolved
				// to the car's copy.
				var path = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), name);
				if (!File.Exists(path))
				{
					path = Path.Combine(_directoryPathFactory.GetLoggerPath(), name);
				}
				if (File.Exists(path))
				{
					File.Delete(path);
				}
            }

			// Attributes are removed for every given name, even when no file was found on disk.
			await CleanLoggerFileAtrributes(names);
		}


		public async Task RenameAsync(string vin, string oldFilename, string newFilename)
		{
			var path = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), oldFilename);
			if (!File.Exists(path))
            {
				path = Path.Combine(_directoryPathFactory.GetLoggerPath(), oldFilename);
			}
			LoggerFileAttributes? loggerFileAttributes = null;
			if (File.Exists(path))
			{
				// The file always moves into the car's folder, even when it was found in the
				// general folder.
				var newPath = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), newFilename);
				File.Move(path, newPath);
			}
			// Attributes are renamed even when no file existed, as long as an entry for the old
			// name is cached.
			loggerFileAttributes = await GetLoggerFileAtrributes(oldFilename);
			if (loggerFileAttributes != null)
			{
				loggerFileAttributes.Filename = newFilename;
				await InsertLoggerFileAttributes(loggerFileAttributes);
			}
		}



		public Task<IReadOnlyList<string>> GetLogFileNamesAsync(string vin)
		{
			try
			{
				// If either folder is missing, GetFiles throws and the catch returns an empty list
				// for both folders.
				var collection1 = Directory.GetFiles(Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin)), "*.csv");
				var collection2 = Directory.GetFiles(Path.Combine(_directoryPathFactory.GetLoggerPath()), "*.csv");
				// Names are sorted descending, so names that begin with the factory's timestamp
				// list newest first.
				var collection = collection1.Concat(collection2)
					.Select(Path.GetFileName)
					.Where(name => !name.Contains("logger_definitions.csv", StringComparison.InvariantCultureIgnoreCase))
					.OrderByDescending(x => x)
					.ToList();
				return Task.FromResult<IReadOnlyList<string>>(collection);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Error while trying to GetLogFileNamesAsync");
				return Task.FromResult<IReadOnlyList<string>>(new List<string>());
			}
		}


		public async Task<(byte[], LoggerFileAttributes)> GetFile(string vin, string filename)
		{
			var path = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), filename);
			if (!File.Exists(path))
			{
				path = Path.Combine(_directoryPathFactory.GetLoggerPath(), filename);
			}
			if (File.Exists(path))
			{
				var data = await File.ReadAllBytesAsync(path);
				// The attributes may be null when nothing is cached for this name.
				var loggerFileAtrributes = await GetLoggerFileAtrributes(filename);
				return (data, loggerFileAtrributes);
			}
			throw new Exception("File doesn't exist!");
		}


		public async Task<ILoggerFileScope> CreateLoggerFileScopeAsync(Car connectedCar, FlashHistoryItem? history, List<string> headers, string filename)
		{
			var loggerScope = LoggerFileScope.Create(connectedCar, headers, filename);

			// The scope's filename has no extension, so ".csv" is added here to match names
			// returned by GetLogFileNamesAsync.
			var loggerFileAttributes = new LoggerFileAttributes()
			{
				VIN = connectedCar.VIN,
				Filename = filename + ".csv",
				MapId = history?.MapId,
				ChangesetId = history?.ChangesetId
			};

			await InsertLoggerFileAttributes(loggerFileAttributes);

			return loggerScope;
		}


		private async Task InsertLoggerFileAttributes(LoggerFileAttributes loggerFileAttributes)
		{
			// Insert replaces or adds within the whole collection, which is then written back
			// under the single key.
			var loggerFileAttributesCollection = await _cacheService.GetObject<LoggerFileAttributesCollection>(LoggerFileAttributesCacheKey) ?? LoggerFileAttributesCollection.Empty();
			loggerFileAttributesCollection.Insert(loggerFileAttributes);
			await _cacheService.InsertObject(LoggerFileAttributesCacheKey, loggerFileAttributesCollection);
		}


		private async Task<LoggerFileAttributes?> GetLoggerFileAtrributes(string filename)
		{
			var loggerFileAttributesCollection = await _cacheService.GetObject<LoggerFileAttributesCollection>(LoggerFileAttributesCacheKey) ?? LoggerFileAttributesCollection.Empty();
			return loggerFileAttributesCollection.Get(filename);
		}


		private async Task CleanLoggerFileAtrributes(string[] filenames)
		{
			var loggerFileAttributesCollection = await _cacheService.GetObject<LoggerFileAttributesCollection>(LoggerFileAttributesCacheKey) ?? LoggerFileAttributesCollection.Empty();
			foreach (var filename in filenames)
			{
				loggerFileAttributesCollection.Delete(filename);
			}
			await _cacheService.InsertObject(LoggerFileAttributesCacheKey, loggerFileAttributesCollection);
		}

		/// <summary>
		/// Unlike DeleteLogFilesAsync, this leaves the cached attributes unchanged.
		/// </summary>
		public Task DeleteAsync(string vin, string filename)
		{
			var path = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), filename);
			if (!File.Exists(path))
			{
				path = Path.Combine(_directoryPathFactory.GetLoggerPath(), filename);
			}
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			return Task.CompletedTask;
		}
	}
}
