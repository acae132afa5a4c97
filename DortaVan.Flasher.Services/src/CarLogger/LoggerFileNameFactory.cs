/*
 * Builds a log file name from a timestamp followed by details picked in priority order: a
 * changeset found in the car's collection, then a custom stage, then a stock map, and otherwise a
 * fallback listing stage, version and both ids. State is gathered through the Include methods,
 * which each store values on this instance and return it for chaining. New returns a separate
 * empty instance, so callers chain New, the Include methods and then Create on that returned
 * object. Create reads whatever was set; anything never set stays null, or default for the
 * timestamp.
 */
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Text;


namespace DortaVan.Flasher.Services.CarLogger
{
	public class LoggerFileNameFactory : ILoggerFileNameFactory
	{
		//static fields
		private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

		//instance fields
		private StageType? _stageType;
		private string _versionName;
		private string? _versionNumber;
		private int? _mapId;
		private int? _changesetId;
		private string? _details;
		private DateTime _dateTime;
		private ChangesetCollection? _changesets;
		private StockMap? _stockMap;


		//instance methods
		public string Create()
		{
			var sb = new StringBuilder();

			// The timestamp comes first in every branch, so names produced here sort by time;
			// without IncludeTimeStamp it is DateTime's default value.
			sb.Append(_dateTime.ToString("yyyy-MM-dd_HH:mm:ss"));
			sb.Append("_");

			//changeset
			var changeset = _changesetId.HasValue && _changesets != null
				? _changesets.GetChangeset(_changesetId.Value)
				: null;
			// The changeset is looked up only when both an id and a collection exist, and
			// GetChangeset may still return null, which drops through to the custom, stock map or
			// fallback branches.
			if (changeset != null)
			{
				BuildChangesetDetails(sb, changeset);
			}
			//custom
			else if (_stageType == StageType.Custom)
			{
				BuildCustomDetails(sb);
			}
			//stockmap
			else if (_mapId.HasValue && _stockMap != null)
			{
				BuildStockMapDetails(sb);
			}
			//fallback
			else
            {
				BuildFallbackDetails(sb);
            }

			var fileName = sb.ToString();
			Logger.Info("[Create] produced [" + fileName + "] filename");
			return fileName;
		}
		
		
		public ILoggerFileNameFactory IncludeCar(Car car)
		{
			// A null car clears both the changesets and the stock map, so an earlier IncludeCar
			// value is not kept.
			Logger.Info("Car changesets exists = [{changesetsExists}], stock exists= [{stockExists}]", car?.Changesets != null, car?.StockMap != null);
			_changesets = car?.Changesets;
			_stockMap = car?.StockMap;
			return this;
		}


		public ILoggerFileNameFactory IncludeFlashHistoryItem(FlashHistoryItem flashHistoryItem)
		{
			// The item is serialized for the log before the null check, so a null item is logged
			// too.
			Logger.Info("Flash history item {flashHistoryItem}", JsonConvert.SerializeObject(flashHistoryItem));
			if (flashHistoryItem == null)
            {
				// A null item leaves any values from an earlier call in place.
				return this;
            }
			_stageType = flashHistoryItem.StageType;
			_versionName = flashHistoryItem.VersionName;
			_versionNumber = flashHistoryItem.VersionNumber;
			_mapId = flashHistoryItem.MapId;
			_changesetId = flashHistoryItem.ChangesetId;
			_details = flashHistoryItem.Details;
			return this;
		}


		public ILoggerFileNameFactory IncludeTimeStamp(DateTime dateTime)
		{
			Logger.Info("Timestamp {dateTime}", dateTime);
			_dateTime = dateTime;
			return this;
		}


		/// <summary>
		/// Values on this instance are not reset; only the returned instance starts empty.
		/// </summary>
		public ILoggerFileNameFactory New()
		{
			Logger.Info("Preparing log file name started");
			return new LoggerFileNameFactory();
		}


		//private methods
		private void BuildFallbackDetails(StringBuilder sb)
		{
			sb.Append(GetStageType(_stageType));
			sb.Append("_");
			sb.Append(GetVersionName(_versionName));
			sb.Append("_");
			sb.Append(_versionNumber);
			sb.Append("_");
			sb.Append("CS");
			// Missing ids are written as 0; e.g. Stage1, version "OCT98", number "1.2" and no ids
			// give "ST1_RON98_1.2_CS0_SM0".
			sb.Append(_changesetId ?? 0);
			sb.Append("_");
			sb.Append("SM");
			sb.Append(_mapId ?? 0);
		}


		private void BuildCustomDetails(StringBuilder sb)
		{
			sb.Append(GetStageType(_stageType));
			sb.Append("_");
			sb.Append(_details);
		}


		private void BuildStockMapDetails(StringBuilder sb)
		{
			sb.Append(GetStageType(_stageType));
			sb.Append("_");
			sb.Append("SM");
			// Value is safe here because Create calls this only when _mapId has a value.
			sb.Append(_mapId.Value);
		}


		private void BuildChangesetDetails(StringBuilder sb, Changeset changeset)
		{
			// The changeset's own Type is appended as is, not mapped through GetStageType like the
			// other branches.
			sb.Append(changeset.Type);
			sb.Append("_");
			sb.Append(GetVersionName(changeset.VersionName));
			sb.Append("_");
			sb.Append(changeset.VersionNumber);
			sb.Append("_");
			sb.Append("CS");
			// The null-forgiving Value holds because Create reaches this branch only when
			// _changesetId has a value; e.g. id 12 and map 5 end in "_CS12_SM5".
			sb.Append(_changesetId!.Value);
			if (_mapId.HasValue)
			{
				sb.Append("_");
				sb.Append("SM");
				sb.Append(_mapId.Value);
			}
		}


		private string? GetVersionName(string? versionName)
		{
			// Null passes through, and StringBuilder appends nothing for a null string.
			return versionName?.Replace("OCT", "RON");
		}


		private string GetStageType(StageType? stageType)
		{
			// Unlisted values fall to the default arm; a null stage becomes the enum's default
			// value name.
			return stageType switch
			{
				StageType.Stage1 => "ST1",
				StageType.Stage2 => "ST2",
				StageType.Stage2_5 => "ST25",
				StageType.Stage3 => "ST3",
				StageType.Custom => "C",
				StageType.Stock => "STOCK",
				StageType.Activated => "ACT",
				_ => stageType.GetValueOrDefault().ToString()
			};
		}
	}
}
