/*
 * Writes CSV lines through the NLog logger named "Logger", tagging every event with a
 * "logTimestamp" property set to "vin/filename". Create checks the headers and VIN, builds the
 * header row and passes it to the constructor, which logs it at once so the header is the scope's
 * first line. AppendFile then logs each further message with the same tag, so every line from one
 * scope carries one value.
 */
using DortaVan.Flasher.Services.Models;
using NLog;
using System;
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.CarLogger
{
	public class LoggerFileScope : ILoggerFileScope
	{
		//static fields
		private static readonly Logger CsvLogger = LogManager.GetLogger("Logger");


		//instance fields
		private string _logTimeStamp;


		//constructors
		public LoggerFileScope(LogEventInfo initialLogEvent, string vin, string filename)
		{
			// A null filename still yields "vin/" because interpolation writes null as empty.
			_logTimeStamp = $"{vin}/{filename}";

			EnrichWithLogTimestamp(initialLogEvent);
			CsvLogger.Log(initialLogEvent);
		}


		//public methods
		public void AppendFile(string message)
		{
			var e = new LogEventInfo(LogLevel.Info, CsvLogger.Name, message);
			EnrichWithLogTimestamp(e);
			CsvLogger.Log(e);
		}


		//private methods
		private void EnrichWithLogTimestamp(LogEventInfo logEvent)
		{
			logEvent.Properties["logTimestamp"] = _logTimeStamp;
		}


		//static methods
		public static ILoggerFileScope Create(Car car, List<string> headers, string? filename)
		{
			// The headers are checked before the VIN, so a call with both missing reports the
			// header error.
			if(headers == null || headers.Count == 0)
            {
				throw new InvalidOperationException("Cannot create file scope due to empty headers");
            }
			if(string.IsNullOrEmpty(car?.VIN))
            {
				throw new InvalidOperationException("Car's VIN number must be filled to create logger file");
			}

			var version = car.EcuMaster?.CustomCodeVersionInstalled;
			// E.g. headers ["RPM","Boost"] give "Time [ms], DeltaTime [ms], Sample
			// Number,RPM,Boost," and then a quoted app, platform and custom code version column; a
			// null version leaves "CC" alone.
			var headersCombined = "Time [ms], DeltaTime [ms], Sample Number," + string.Join(",", headers) +
				$", \"DortaVan v{Xamarin.Essentials.AppInfo.VersionString}b{Xamarin.Essentials.AppInfo.BuildString} {Xamarin.Forms.Device.RuntimePlatform} CC{version}\"";
			var initialLogEvent = new LogEventInfo(LogLevel.Info, CsvLogger.Name, headersCombined);

			return new LoggerFileScope(initialLogEvent, car.VIN, filename);
		}
	}
}
