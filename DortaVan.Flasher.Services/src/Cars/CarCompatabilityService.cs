/*
 * Decides per car which optional flash features, switchable map versions and custom code versions
 * apply, using the engine family checks on Car and the PST id, major, minor and patch strings read
 * from the car's stock file. Each feature check pairs an engine test with a test against a fixed
 * list of PST tuples, while the custom code lookup parses those tuple strings into numbers and
 * maps them to version labels. OTS map min and max bounds derive from those labels, and the
 * advanced tester flag from the app context lifts both bounds. Switchable map slot descriptions
 * come from filtering the car's changesets by stage, China retail rules, fuel type, release note
 * text and a version ceiling, which can be taken from the last successful flash, then cleaning
 * fuel labels in the chosen release note lines. Custom code release overviews run stock or
 * decrypted map bytes through a version extractor and a resolver, and any failure there yields an
 * empty array.
 */
using DortaVan.CustomCode;
using DortaVan.CustomCode.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars;

/// <summary>
/// Holds no per-car state; every answer is derived from the Car passed in, the injected services
/// and the constant labels below.
/// </summary>
public class CarCompatabilityService : ICarCompatabilityService
{
  private readonly IAppContext _appContext;
  private readonly IFlashHistoryService _flashHistoryService;
  private readonly IFilesService _filesService;
  private readonly IFileDecryptor _fileDecryptor;
  private readonly IReferenceFileVersionExtractor _referenceFileVersionExtractor;
  private readonly ICustomCodeResolver _customCodeResolver;
  /// <summary>
  /// These labels are what GetPSTCustomCodeVersion returns, and the IsEqualTo helpers compare them
  /// with exact, case-sensitive string equality, so a caller passing "6.9" or "V6.9" matches none
  /// of them. No method in this class reassigns them.
  /// </summary>
  private string customCodeVersion69 = "v6.9";
  private string customCodeVersion60 = "v6.0";
  private string customCodeVersion54 = "v5.4";
  private string customCodeVersion35 = "v3.5";
  private string customCodeVersion02 = "v0.2";
  private string customCodeVersionNotSupported = "Not Supported";
  /// <summary>
  /// Together with the next field these bound a half-open range for
  /// IsTcuLimiterStaticMethodSupportedCustomCodeVersion: from 0.2 up to, but not including, 0.5.
  /// </summary>
  private static readonly Version TcuLimiterStaticMinVersion = new Version(0, 2);
  private static readonly Version TcuLimiterDynamicMinVersion = new Version(0, 5);

  /// <summary>
  /// _appContext supplies the retail mode and the advanced tester flag, and _flashHistoryService
  /// supplies the last successful flash. _filesService and _fileDecryptor provide map bytes, which
  /// the extractor and the resolver turn into custom code releases.
  /// </summary>
  public CarCompatabilityService(IAppContext appContext, IFlashHistoryService flashHistoryService, IFilesService filesService,
    IFileDecryptor fileDecryptor, IReferenceFileVersionExtractor referenceFileVersionExtractor, ICustomCodeResolver customCodeResolver)
  {
    _appContext = appContext;
    _flashHistoryService = flashHistoryService;
    _filesService = filesService;
    _fileDecryptor = fileDecryptor;
    _referenceFileVersionExtractor = referenceFileVersionExtractor;
    _customCodeResolver = customCodeResolver;
  }

  /// <summary>
  /// B4X gets 1.8 whether or not customCode6plus is set. B5X gets 2.16 with the flag and 2.11
  /// without it. Any other engine keeps 99999.9, which places every real version below the cutoff.
  /// IsChinaSupportedFuelVersion lets changesets below this value through without checking their
  /// fuel type.
  /// </summary>
  public double GetSwtichableMapMinSupportedVersion(Car car, bool customCode6plus = false)
  {
    // 1.0 In specific situations, we want to block flashing switchable map due to risk.
    // Those situations could be:
    // 1) Incomatible map and custom code version, "Black Horse Issue".
    // 2) Maybe the car is out of warranty and we have no support available.

    // If the switchable map version drops below the cutoff version we need to refuse this proccess.
    // Lowest supported versions: b46/b48 - 1.8, b58/b58s - 2.11 (2.16 with custom code 6+).
    double minSupportedSwitchableMapVersion = 99999.9;
    if (car.IsB4X())
    {
      if (customCode6plus)
      {
        // In preparation for MCZU-290/291 we're offering a new custom code by default, the custom code version
        // will be '6.9'.
        minSupportedSwitchableMapVersion = 1.8;
      }
      else
      {
        minSupportedSwitchableMapVersion = 1.8;
      }
    }
    else if (car.IsB5X())
    {
      if (customCode6plus)
      {
        // In preparation for MCZU-290/291 we're offering a new custom code by default, the custom code version
        // will be '6.9'.
        minSupportedSwitchableMapVersion = 2.16;
      }
      else
      {
        minSupportedSwitchableMapVersion = 2.11;
      }
    }
    return minSupportedSwitchableMapVersion;
  }

  /// <summary>
  /// This function checks for known devices that are enabled to flash the switchable maps with different custom code version in china.
  /// </summary>
  /// <param name="car"></param>
  /// <param name="changeset"></param>
  /// <returns></returns>
  public bool IsChinaSupportedFuelVersion(Car car, Changeset changeset)
  {
    // Determine whether device is enabled for flashing the specific fuel type in china mode.
    // B4X SOP 2020 6AT: PST_ID: 3076, PST_Major: 080, PST_Minor: 017, PST_Patch: 003
    // B4X SOP 2023+ 6AT: PST_ID: 3076, PST_Major: 080, PST_Minor: 029, PST_Patch: 002
    // B4X SOP 2023+ 8AT: PST_ID: 3076, PST_Major: 090, PST_Minor: 020, PST_Patch: 003
    // B4X SOP 2025+ 8AT: PST_ID: 3076, PST_Major: 090, PST_Minor: 060, PST_Patch: 006
    // B58/B48 SOP 2023+ 8AT: PST_ID: 3081, PST_Major: 080, PST_Minor: 017, PST_Patch: 002
    // B58/B48 SOP 2023+ 6AT: PST_ID: 3081, PST_Major: 080, PST_Minor: 021, PST_Patch: 002
    // B58/B48 SOP 2024+ 8AT: PST_ID: 3081, PST_Major: 080, PST_Minor: 029, PST_Patch: 004
    // B58/B48 SOP 2025+ 8AT: PST_ID: 3081, PST_Major: 090, PST_Minor: 010, PST_Patch: 002

    var changesetVersionNumber = Convert.ToDouble(changeset.GetVersionNumberOrNewest(), CultureInfo.InvariantCulture);
    // This always asks for the custom code 6+ cutoff, so a B5X car is compared against 2.16, not
    // 2.11. Both this value and the parsed changeset version are computed before the early
    // returns, so the version string is parsed on every call.
    var perferredMinSupportedVersion = GetSwtichableMapMinSupportedVersion(car, customCode6plus: true); // By default we'll use the latest custom code

    // The early returns allow any changeset outside China retail mode, on any engine other than
    // B4X or B5X, or below the cutoff. Example: a B4X changeset "1.7" against the 1.8 cutoff is
    // allowed without any fuel type check.
    if (_appContext.RetailMode != RetailModeEnum.China) return true;
    if (!car.IsB4X() && !car.IsB5X()) return true;
    if (changesetVersionNumber < perferredMinSupportedVersion) return true;

    // These markers are matched as substrings of VersionName, so "98" matches any name that
    // contains those digits anywhere.
    var notSupportedB4xFuelTypeOct98 = "98";
    var notSupportedB4xFuelTypeOct100 = "100";
    var notSupportedB4xFuelTypeOct102 = "102";
    var allB4xNotSupportedFuelTypes = new[] { notSupportedB4xFuelTypeOct98, notSupportedB4xFuelTypeOct100, notSupportedB4xFuelTypeOct102 };

    // The tuple parts are compared below as exact strings, so zero padding matters: "080" matches
    // and "80" does not.
    var stockPstIdCharacters = car.GetPstIdFromStockFile();
    var stockPstMajorCharacters = car.GetPstMajorFromStockFile();
    var stockPstMinorCharacters = car.GetPstMinorFromStockFile();
    var stockPstPatchCharacters = car.GetPstPatchFromStockFile();

    // Always off:
    if (stockPstIdCharacters == "3076" &&
        (stockPstMajorCharacters == "080" &&
         (stockPstMinorCharacters == "017" && stockPstPatchCharacters == "003" ||
          stockPstMinorCharacters == "017" && stockPstPatchCharacters == "002" ||
          stockPstMinorCharacters == "029" && stockPstPatchCharacters == "002") ||
         stockPstMajorCharacters == "090" &&
         (stockPstMinorCharacters == "020" && stockPstPatchCharacters == "003" ||
          stockPstMinorCharacters == "060" && stockPstPatchCharacters == "006")))
    {
      // Power levels are also matched as substrings of PowerLevel. A null PowerLevel counts as no
      // match, so the map is allowed.
      var protectedB4xPowerlevels = new[] { "140KW", "185KW", "240KW", "250KW", "265KW" };
      // We need to block every maps that contains the not supported fuel types and power level:
      if (protectedB4xPowerlevels.Any(_ => changeset.PowerLevel?.Contains(_) ?? false))
      {
        // The map is allowed only if VersionName contains none of "98", "100" or "102". Example:
        // PowerLevel "185KW" with VersionName "Stage1 98RON" finds "98" and returns false. For a
        // null VersionName, null == false is false, so All returns false and the map is blocked.
        return allB4xNotSupportedFuelTypes.All(_ => changeset.VersionName?.Contains(_) == false);
      }
    }

    return true;
  }

  /// <summary>
  /// Plz do not use directly for UI rendering unless you cache this. As currently it is slow (IO calls).
  /// </summary>
  /// <param name="car"></param>
  /// <returns></returns>
  public async Task<List<string>> GetSwitchableMapsSlotDescriptionListAsync(Car car, bool useLastFlashedChangeset, FlashAllowanceProductType productType, string specificFuelType)
  {
    // The list stays empty when the car lacks switchable map support, when the stage resolves to
    // Stock, or when no changeset or line matches. The method never returns null.
    var results = new List<string>();
    if (IsSwitchableMapSupportedCar(car))
    {
      // Only the three OTS products map to a stage. Anything else becomes Stock, which skips the
      // whole lookup unless the last flash supplies another stage.
      var stageType = productType switch
      {
        FlashAllowanceProductType.OtsStage1 => StageType.Stage1,
        FlashAllowanceProductType.OtsStage2 => StageType.Stage2,
        FlashAllowanceProductType.OtsStage2_5 => StageType.Stage2_5,
        _ => StageType.Stock
      };
      // Without a last flash this ceiling lets every version through.
      var maxVersionNumber = 99999.9;

      // When the last successful flash is followed, its stage, version and version name replace
      // the product-derived stage, the ceiling and the caller's fuel type. With no history item
      // the arguments stay as passed. Example: a last flash of Stage2 at "2.12" keeps only Stage2
      // changesets at or below 2.12.
      if (useLastFlashedChangeset)
      {
        var historyItem = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(car.Fingerprint);
        if (historyItem != null)
        {
          stageType = historyItem.StageType.Value;
          maxVersionNumber = Convert.ToDouble(historyItem.VersionNumber, CultureInfo.InvariantCulture);
          specificFuelType = historyItem.VersionName;
        }
      }
      if (stageType != StageType.Stock)
      {
        // With no fuel type, the lowest-grade map name is used instead. That lookup works from
        // productType, not from a stage taken from history. It can return null or empty, and then
        // the fuel filter below lets every name through.
        if (string.IsNullOrWhiteSpace(specificFuelType))
        {
          specificFuelType = GetLowestCarSwitchableMapFuelTypeName(car, productType);
        }

        // This query is deferred, so each enumeration below reruns all the filters, including
        // IsChinaSupportedFuelVersion for every changeset. The fuel filter is a substring test on
        // VersionName. Release notes must contain both "Switchable Map" and "Slot"
        // (case-sensitive). The ceiling is compared as a double.
        var availableSwitchableMaps = car.Changesets
            .Where(t => t.Type == stageType)
            .Where(c => IsChinaSupportedFuelVersion(car, c))
            .Where(f => string.IsNullOrWhiteSpace(specificFuelType) || f.VersionName.Contains(specificFuelType))
            .Where(n => !string.IsNullOrWhiteSpace(n.ReleaseNotes))
            // Customer wants also RON98 & Co. We only display "Switchable Map slot XXX" for one single map:
            .Where(s => s.ReleaseNotes.Contains("Switchable Map"))
            .Where(s => s.ReleaseNotes.Contains("Slot"))
            .Where(m => Convert.ToDouble(m.GetVersionNumberOrNewest(), CultureInfo.InvariantCulture) <= maxVersionNumber);
        if (availableSwitchableMaps.Count() >= 1)
        {
          // 1.0 Since Changelog may contain multiple descriptions with same Version-Map to avoid duplicates in the UI, we need to export them separately.
          var releaseNotes = availableSwitchableMaps.OrderByDescending(c => Version.Parse(c.GetVersionNumberOrNewest())).ThenByDescending(c => c.ReleasedAtUtc).Select(c => c.ReleaseNotes).FirstOrDefault();
          // The notes are split into lines and only lines containing "Slot" are kept. GroupBy on
          // the whole line leaves one key per distinct line text, in first-seen order. Splitting
          // on '\n' alone leaves any '\r' at the end of a line, so two lines that differ only by
          // it stay separate.
          var separatedReleaseNotes = releaseNotes
            .Split('\n')
            .Where(s => s.Contains("Slot"))
            .GroupBy(x => x);
          if (separatedReleaseNotes.Count() >= 1)
          {
            var duplicatesRemovedReleaseNotesPerSlot = separatedReleaseNotes.Select(x => x.Key).ToList();
            if (duplicatesRemovedReleaseNotesPerSlot.Count >= 1)
            {
              var results2 = new List<string>();
              // Each distinct line goes through a fixed sequence of replacements, and the order
              // matters because each step sees the text left by the one before. Example: "Slot 1:
              // 95 OCT / 98 RON" loses "95 OCT /" in the first step, leaving "Slot 1:  98 RON".
              // The 98 RON step then swaps "98 RON" for the localized 98 label.
              foreach (var step1 in duplicatesRemovedReleaseNotesPerSlot)
              {
                var step2 = step1;
                // The OCT steps pass no replacement, so the matched fuel text is deleted rather
                // than relabeled.
                step2 = GetReplacementStringForXyzFuelType(step2, "95", "OCT");
                step2 = GetReplacementStringForXyzFuelType(step2, "93", "OCT");
                step2 = GetReplacementStringForXyzFuelType(step2, "91", "OCT");
                step2 = GetReplacementStringForXyzFuelType(step2, "89", "OCT");
                step2 = GetReplacementStringForXyzFuelType(step2, "102", "RON", AppResources.Map_Version_102);
                step2 = GetReplacementStringForXyzFuelType(step2, "100", "RON", AppResources.Map_Version_100);
                step2 = GetReplacementStringForXyzFuelType(step2, "98", "RON", AppResources.Map_Version_98);
                step2 = GetReplacementStringForXyzFuelType(step2, "95", "RON", AppResources.Map_Version_95);
                // Here "ACN" is the index and "91" the scale, so "ACN 91" or "ACN91" becomes the
                // 91 label. This runs before the plain 91 RON step.
                step2 = GetReplacementStringForXyzFuelType(step2, "ACN", "91", AppResources.Map_Version_91);
                step2 = GetReplacementStringForXyzFuelType(step2, "91", "RON", AppResources.Map_Version_91);
                // The bio fuel steps pass an empty scale, so the patterns become "E85  /" (two
                // spaces), "E85 /", "E85 ", "E85 /", "E85/" and finally the bare "E85".
                step2 = GetReplacementStringForXyzFuelType(step2, "E85", "", AppResources.Map_Version_E85);
                step2 = GetReplacementStringForXyzFuelType(step2, "E50", "", AppResources.Map_Version_E50);
                step2 = GetReplacementStringForXyzFuelType(step2, "E30", "", AppResources.Map_Version_E30);
                results2.Add(step2);
              }
              // Results are replaced only when at least one line was processed; otherwise the
              // empty list is returned.
              results = results2;
            }
          }
        }
      }
    }
    return results;
  }

  /// <summary>
  /// Six spellings of index plus scale are tried in order: spaced with " /", spaced with "/",
  /// spaced alone, then the same three without the space. All occurrences of the first spelling
  /// found are replaced, and only that one. Example: in "98 RON / 98RON", "98 RON /" is replaced
  /// and "98RON" stays. Null or whitespace input gives string.Empty. Text without the index comes
  /// back unchanged.
  /// </summary>
  private string GetReplacementStringForXyzFuelType(string targetString, string fuelIndex, string fuelScale, string replacementSubstring = "")
  {
    // We need to trim those chars from the fuel name: 'RON /' or 'RON/' or 'RON ' or 'RON' => 'OCT'
    // Applied for OCT 95/93/91/89, RON 102/100/98/95, Bio E85/E50/E30 and ACN91
    // Because of a china specific UI request, but also for other markets:
    var targetString1 = string.Empty;
    if (!string.IsNullOrWhiteSpace(targetString))
    {
      targetString1 = targetString;
      if (targetString1.Contains(fuelIndex))
      {
        if (targetString1.Contains(fuelIndex + " " + fuelScale + " /")) targetString1 = targetString1.Replace(fuelIndex + " " + fuelScale + " /", replacementSubstring);
        else if (targetString1.Contains(fuelIndex + " " + fuelScale + "/")) targetString1 = targetString1.Replace(fuelIndex + " " + fuelScale + "/", replacementSubstring);
        else if (targetString1.Contains(fuelIndex + " " + fuelScale)) targetString1 = targetString1.Replace(fuelIndex + " " + fuelScale, replacementSubstring);
        else if (targetString1.Contains(fuelIndex + fuelScale + " /")) targetString1 = targetString1.Replace(fuelIndex + fuelScale + " /", replacementSubstring);
        else if (targetString1.Contains(fuelIndex + fuelScale + "/")) targetString1 = targetString1.Replace(fuelIndex + fuelScale + "/", replacementSubstring);
        else if (targetString1.Contains(fuelIndex + fuelScale)) targetString1 = targetString1.Replace(fuelIndex + fuelScale, replacementSubstring);
      }
    }
    return targetString1;
  }

  /// <summary>
  /// Returns string.Empty for unsupported cars or for the default Stock product. Otherwise it
  /// returns the VersionName of the first changeset of the product's stage that passes the China
  /// check and names the lowest fuel grade. That grade is 91 for B46/B48, 95 for B5X and 98
  /// otherwise, in either OCT or RON spelling. The result is null when no changeset matches.
  /// </summary>
  public string GetLowestCarSwitchableMapFuelTypeName(Car car, FlashAllowanceProductType productType = FlashAllowanceProductType.Stock)
  {
    var lowestCarSwitchableMapFuelType = string.Empty;
    if (IsSwitchableMapSupportedCar(car))
    {
      var stageType = productType switch
      {
        FlashAllowanceProductType.OtsStage1 => StageType.Stage1,
        FlashAllowanceProductType.OtsStage2 => StageType.Stage2,
        FlashAllowanceProductType.OtsStage2_5 => StageType.Stage2_5,
        _ => StageType.Stock
      };
      if (stageType != StageType.Stock)
      {
        var lowestCarSwitchableMapFuelType_OCT = car.IsB46() || car.IsB48() ? "91OCT" : car.IsB5X() ? "95OCT" : "98OCT";
        var lowestCarSwitchableMapFuelType_RON = car.IsB46() || car.IsB48() ? "91RON" : car.IsB5X() ? "95RON" : "98RON";

        // The changesets are not sorted, so which matching map is returned depends on the order of
        // car.Changesets.
        lowestCarSwitchableMapFuelType = car.Changesets
            .Where(t => t.Type == stageType)
            .Where(c => IsChinaSupportedFuelVersion(car, c))
            .Where(f => f.VersionName.Contains(lowestCarSwitchableMapFuelType_OCT) || f.VersionName.Contains(lowestCarSwitchableMapFuelType_RON))
            .Select(s => s.VersionName)
            .FirstOrDefault();
      }
    }

    return lowestCarSwitchableMapFuelType;
  }

  /// <summary>
  /// Both ends are inclusive. Example: B48 with "v5.4" gives the range 0.0–1.8, so 1.8 passes and
  /// 1.9 fails, while "v6.9" gives 1.9–9999.9. Labels handled by no branch, such as "v3.5" or
  /// "v0.2", keep the defaults 0.0 and 9999.9, so every version passes.
  /// </summary>
  public bool IsOtsMapCompatibleWithCustomCodeVersion(Car car, double otsMapVersion, string customCodeVersion)
  {
    var minVersion = GetMinSupportedOtsMapVersionForCustomCodeVersion(car, customCodeVersion);
    var maxVersion = GetMaxSupportedOtsMapVersionForCustomCodeVersion(car, customCodeVersion);

    return otsMapVersion >= minVersion && otsMapVersion <= maxVersion;
  }

  public bool IsEqualToCustomCodeNotSupported(string customCodeVersion)
  {
    return customCodeVersion == customCodeVersionNotSupported;
  }

  /// <summary>
  /// Only the exact labels "v6.9" and "v6.0" count; any other 6.x spelling returns false.
  /// </summary>
  public bool IsAtLeastCustomCodev6x(string customCodeVersion)
  {
    return IsEqualToCustomCodev69(customCodeVersion) || IsEqualToCustomCodev60(customCodeVersion);
  }

  public bool IsEqualToCustomCodev69(string customCodeVersion)
  {
    return customCodeVersion == customCodeVersion69;
  }

  public bool IsEqualToCustomCodev60(string customCodeVersion)
  {
    return customCodeVersion == customCodeVersion60;
  }

  public bool IsEqualToCustomCodev54(string customCodeVersion)
  {
    return customCodeVersion == customCodeVersion54;
  }

  /// <summary>
  /// The "0.0#" format keeps one or two decimals: 1.9 gives "1.9", 2.16 gives "2.16" and 0.0 gives
  /// "0.0". The current culture sets the decimal separator.
  /// </summary>
  public string GetMinSupportedOtsMapVersionForCustomCodeVersionAsString(Car car, string customCodeVersion)
  {
    var minVersion = GetMinSupportedOtsMapVersionForCustomCodeVersion(car, customCodeVersion);
    return minVersion.ToString("0.0#");
  }

  /// <summary>
  /// Only B46/B48 and B58 have floors. A 6.x label raises the floor to 1.9 or 2.16, and v5.4 and
  /// Not Supported keep 0.0. Other engines and other labels stay at 0.0.
  /// </summary>
  public double GetMinSupportedOtsMapVersionForCustomCodeVersion(Car car, string customCodeVersion)
  {
    double minOtsMapVersion = 0.0;
    if (car.IsB46() || car.IsB48())
    {
      if (IsAtLeastCustomCodev6x(customCodeVersion))
      {
        minOtsMapVersion = 1.9;
      }
      else if (IsEqualToCustomCodev54(customCodeVersion))
      {
        minOtsMapVersion = 0.0;
      }
      else if (IsEqualToCustomCodeNotSupported(customCodeVersion))
      {
        minOtsMapVersion = 0.0;
      }
    }
    else if (car.IsB58())
    {
      if (IsAtLeastCustomCodev6x(customCodeVersion))
      {
        minOtsMapVersion = 2.16;
      }
      else if (IsEqualToCustomCodev54(customCodeVersion))
      {
        minOtsMapVersion = 0.0;
      }
      else if (IsEqualToCustomCodeNotSupported(customCodeVersion))
      {
        minOtsMapVersion = 0.0;
      }
    }

    // This is applied last, so it overrides every engine and label branch above.
    if (_appContext.IsOtsMapAdvancedTester())
    {
      // Advanced testers ignore version checks.
      minOtsMapVersion = 0.0;
    }

    return minOtsMapVersion;
  }

  /// <summary>
  /// Same format as the minimum; the no-limit value 9999.9 is shown as "9999.9".
  /// </summary>
  public string GetMaxSupportedOtsMapVersionForCustomCodeVersionAsString(Car car, string customCodeVersion)
  {
    var maxVersion = GetMaxSupportedOtsMapVersionForCustomCodeVersion(car, customCodeVersion);
    return maxVersion.ToString("0.0#");
  }

  /// <summary>
  /// This mirrors the minimum. v5.4 caps B46/B48 at 1.8 and B58 at 2.15, just below the 6.x floors
  /// of 1.9 and 2.16. As a result, for these engines no map version is accepted by both labels.
  /// </summary>
  public double GetMaxSupportedOtsMapVersionForCustomCodeVersion(Car car, string customCodeVersion)
  {
    double maxOtsMapVersion = 9999.9;
    if (car.IsB46() || car.IsB48())
    {
      if (IsAtLeastCustomCodev6x(customCodeVersion))
      {
        maxOtsMapVersion = 9999.9;
      }
      else if (IsEqualToCustomCodev54(customCodeVersion))
      {
        maxOtsMapVersion = 1.8;
      }
      else if (IsEqualToCustomCodeNotSupported(customCodeVersion))
      {
        maxOtsMapVersion = 9999.9;
      }
    }
    else if (car.IsB58())
    {
      if (IsAtLeastCustomCodev6x(customCodeVersion))
      {
        maxOtsMapVersion = 9999.9;
      }
      else if (IsEqualToCustomCodev54(customCodeVersion))
      {
        maxOtsMapVersion = 2.15;
      }
      else if (IsEqualToCustomCodeNotSupported(customCodeVersion))
      {
        maxOtsMapVersion = 9999.9;
      }
    }

    if (_appContext.IsOtsMapAdvancedTester())
    {
      // Advanced testers ignore version checks.
      maxOtsMapVersion = 9999.9;
    }

    return maxOtsMapVersion;
  }

  /// <summary>
  /// The newest label comes first, then the older one. Distinct keeps the first occurrence, so the
  /// list has one or two entries. Example: a 3081 tuple yields "v3.5" twice and becomes ["v3.5"].
  /// The tuple 3076/080/017/003 gives ["v6.9", "v5.4"]. Without a stock map the list is the single
  /// identification message.
  /// </summary>
  public List<string> GetAllCustomCodeVersionsForSupportedCar(Car car)
  {
    var allCustomCodesList = new List<string>();

    var newerCustomCode = GetCustomCodeForSupportedCar(car);
    var olderCustomCode = GetCustomCodeForSupportedCar(car, getNewestCustomCode: false);

    allCustomCodesList.Add(newerCustomCode);
    allCustomCodesList.Add(olderCustomCode);

    allCustomCodesList = allCustomCodesList.Distinct().ToList();

    return allCustomCodesList;
  }

  /// <summary>
  /// Same newest-then-older merge as above, but for already parsed PST numbers.
  /// </summary>
  public List<string> GetAllAvailablePSTCustomCodeVersions(uint pstId, int pstMajor, int pstMinor, int pstPatch)
  {
    var allCustomCodesList = new List<string>();
    var newerCustomCode = GetPSTCustomCodeVersion(pstId, pstMajor, pstMinor, pstPatch);
    var olderCustomCode = GetPSTCustomCodeVersion(pstId, pstMajor, pstMinor, pstPatch, getNewestCustomCode: false);;

    allCustomCodesList.Add(newerCustomCode);
    allCustomCodesList.Add(olderCustomCode);

    allCustomCodesList = allCustomCodesList.Distinct().ToList();

    return allCustomCodesList;
  }

  /// <summary>
  /// Without a stock map this returns a fixed message instead of a version label. The id is parsed
  /// as hex and the other parts as decimal, and the TryParse results are not checked, so a failed
  /// parse leaves 0. Example: "3076", "080", "017", "003" become 0x3076 = 12406, 80, 17 and 3,
  /// which match the first branch of GetPSTCustomCodeVersion.
  /// </summary>
  public string GetCustomCodeForSupportedCar(Car car, bool getNewestCustomCode = true)
  {
    string customCodeVersionString = "Unable To Identify Stock ECU Software";

    if (car.StockMap is not null)
    {
      uint.TryParse(car.GetPstIdFromStockFile(), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uint pstId);
      int.TryParse(car.GetPstMajorFromStockFile(), out int pstMajor);
      int.TryParse(car.GetPstMinorFromStockFile(), out int pstMinor);
      int.TryParse(car.GetPstPatchFromStockFile(), out int pstPatch);
      customCodeVersionString = this.GetPSTCustomCodeVersion(pstId, pstMajor, pstMinor, pstPatch, getNewestCustomCode);
    }

    return customCodeVersionString;
  }

  /// <summary>
  /// The tuples are checked in order and the first match sets the label; otherwise the result is
  /// "Not Supported". Three of the 3076 tuples give v6.9 as newest and v5.4 as older, while the
  /// fourth gives v6.9 either way. The 3081 tuples give v3.5 either way, and four further ids give
  /// v0.2 whatever their other parts.
  /// </summary>
  public string GetPSTCustomCodeVersion(uint pstId, int pstMajor, int pstMinor, int pstPatch, bool getNewestCustomCode = true)
  {
    if (getNewestCustomCode)
    {
      // The id is logged as four hex digits after "0x", so 12406 appears as "0x3076".
      Logger.Info("Looking up NEWER custom code for Id 0x{pstId} major: {pstMajor}, minor: {pstMinor}, patch: {pstPatch}...", pstId.ToString("X4"), pstMajor, pstMinor, pstPatch);
    }
    else
    {
      Logger.Info("Looking up OLDER custom code for Id 0x{pstId} major: {pstMajor}, minor: {pstMinor}, patch: {pstPatch}...", pstId.ToString("X4"), pstMajor, pstMinor, pstPatch);
    }

    string customCodeVersionString = customCodeVersionNotSupported;

    if (pstId == 12406 && pstMajor == 80 && pstMinor == 17 && pstPatch == 3) // 12406 = 3076, ECU 6AT 2020 SOP
    {
      if (getNewestCustomCode) customCodeVersionString = customCodeVersion69;
      else customCodeVersionString = customCodeVersion54;
    }
    else if (pstId == 12406 && pstMajor == 80 && pstMinor == 29 && pstPatch == 2) // 12406 = 3076, ECU 6AT 2023 SOP
    {
      if (getNewestCustomCode) customCodeVersionString = customCodeVersion69;
      else customCodeVersionString = customCodeVersion54;
    }
    else if (pstId == 12406 && pstMajor == 90 && pstMinor == 20 && pstPatch == 3) // 12406 = 3076, ECU 8AT 2023 SOP
    {
      if (getNewestCustomCode) customCodeVersionString = customCodeVersion69;
      else customCodeVersionString = customCodeVersion54;
    }
    else if (pstId == 12406 && pstMajor == 90 && pstMinor == 60 && pstPatch == 6) // 12406 = 3076, ECU 8AT 2025 SOP
    {
      customCodeVersionString = customCodeVersion69;
    }
    else if (pstId == 12417 && pstMajor == 80 && pstMinor == 17 && pstPatch == 2) // 12417 = 3081, B58 & B48 ECU 8AT 2023 SOP
    {
      customCodeVersionString = customCodeVersion35;
    }
    else if (pstId == 12417 && pstMajor == 80 && pstMinor == 21 && pstPatch == 2) // 12417 = 3081, B58 & B48 ECU 6AT 2023 SOP
    {
      customCodeVersionString = customCodeVersion35;
    }
    else if (pstId == 12417 && pstMajor == 80 && pstMinor == 29 && pstPatch == 4) // 12417 = 3081, B58 & B48 ECU 8AT 2024 SOP
    {
      customCodeVersionString = customCodeVersion35;
    }
    else if (pstId == 12417 && pstMajor == 90 && pstMinor == 10 && pstPatch == 2) // 12417 = 3081, B58 & B48 ECU 8AT 2025 SOP
    {
      customCodeVersionString = customCodeVersion35;
    }
    else if (pstId == 15997 )
    {
      customCodeVersionString = customCodeVersion02;
    }
    else if (pstId == 23893 )
    {
       customCodeVersionString = customCodeVersion02;
    }
    else if (pstId == 19151 )
    {
       customCodeVersionString = customCodeVersion02;
    }
    else if (pstId == 23652 )
    {
       customCodeVersionString = customCodeVersion02;
    }

    Logger.Info("Found {customCodeVersionString}", customCodeVersionString);

    return customCodeVersionString;
  }

  public bool IsHpfpSupportedCar(Car car)
  {
    // Each feature check needs both the engine test and the PST tuple test. The tuple strings come
    // straight from the stock file getters and are compared without parsing.
    if (IsHpfpSupportedEngine(car)&& IsHpfpSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  public bool IsSwitchableMapSupportedCar(Car car)
  {
    if (IsSwitchableMapSupportedEngine(car) && IsSwitchableMapSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  public bool IsBurbleOTFSupportedCar(Car car)
  {
    if (IsBurbleOTFSupportedEngine(car) && IsBurbleOTFSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  public bool IsMaxCoolingSupportedCar(Car car)
  {
    if (IsMaxCoolingSupportedEngine(car) && IsMaxCoolingSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  public bool IsAntilagSupportedCar(Car car)
  {
    if (IsAntilagSupportedEngine(car) && IsAntilagSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  public bool IsFlameMapSupportedCar(Car car)
  {
    if (IsFlameMapSupportedEngine(car) && IsFlameMapSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  public bool IsStartupRoarSupportedCar(Car car)
  {
    if (IsStartupRoarSupportedEngine(car) && IsStartupRoarSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// This check uses the ECU architecture string instead of the PST tuple. The engine test always
  /// passes, so the architecture alone decides.
  /// </summary>
  public bool IsTcuLimiterBypassSupportedCar(Car car)
  {
    if (IsTcuLimiterBypassSupportedEngine(car) && IsTcuLimiterBypassSupportedEcu(car.EcuArchitecture))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Forms taking the target custom code version: the feature needs the car's support and a custom
  /// code (0.0 stands for none); the switchable map cutoff follows custom code 6+.
  /// </summary>
  public double GetSwtichableMapMinSupportedVersion(Car car, Version customCodeVersion) =>
    GetSwtichableMapMinSupportedVersion(car, customCodeVersion >= new Version(6, 0));

  /// <summary>
  /// In these custom-code-aware forms, a null or 0.0 version fails before any car check runs.
  /// Example: Version(0,2) passes, Version(0,0) does not.
  /// </summary>
  public bool IsSwitchableMapSupportedCar(Car car, Version customCodeVersion) => HasCustomCode(customCodeVersion) && IsSwitchableMapSupportedCar(car);

  public bool IsBurbleOTFSupportedCar(Car car, Version customCodeVersion) => HasCustomCode(customCodeVersion) && IsBurbleOTFSupportedCar(car);

  public bool IsMaxCoolingSupportedCar(Car car, Version customCodeVersion) => HasCustomCode(customCodeVersion) && IsMaxCoolingSupportedCar(car);

  public bool IsAntilagSupportedCar(Car car, Version customCodeVersion) => HasCustomCode(customCodeVersion) && IsAntilagSupportedCar(car);

  /// <summary>
  /// Version comparison treats unspecified components as lower, so Version(0,0,0) is greater than
  /// Version(0,0) and counts as having custom code.
  /// </summary>
  private static bool HasCustomCode(Version customCodeVersion) => customCodeVersion != null && customCodeVersion > new Version(0, 0);

  /// <summary>The cooling code drives the radiator flap, so it goes with max cooling.</summary>
  public bool IsRadiatorFlapSupportedCar(Car car)
  {
    return IsMaxCoolingSupportedCar(car);
  }

  /// <summary>
  /// The engine check is B58 without H. The software check reuses the antilag tuple list, which
  /// holds only 3076 tuples.
  /// </summary>
  public bool IsAntilagIgnitionCutSupportedCar(Car car)
  {
    if (IsAntilagIgnitionCutSupportedEngine(car) && IsAntilagSupportedSoftware(car.GetPstIdFromStockFile(), car.GetPstMajorFromStockFile(), car.GetPstMinorFromStockFile(), car.GetPstPatchFromStockFile()))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// The antilag calibration slot of the engine: 1 for B58, 2 for B58H, 0 for engines without antilag.
  /// </summary>
  public int GetAntilagEngineSlot(Car car)
  {
    // B58H is tested first, so a car for which both checks hold gets 2.
    if (car.IsB58H()) return 2;
    if (car.IsB58()) return 1;
    return 0;
  }

  /// <summary>
  /// The TCU limiter bypass came with custom code v0.2 as a static torque limit; from v0.5 on it is
  /// patched dynamically.
  /// </summary>
  public bool IsTcuLimiterStaticMethodSupportedCustomCodeVersion(Version customCodeVersion)
  {
    // The range is half-open: 0.2 and 0.4 return true, while 0.1, 0.5 or later, and null return
    // false.
    return customCodeVersion != null && customCodeVersion >= TcuLimiterStaticMinVersion && customCodeVersion < TcuLimiterDynamicMinVersion;
  }

  /// <summary>
  /// The custom code releases for the car's downloaded stock map; none while it is not downloaded or
  /// is no reference file of the car's ECU.
  /// </summary>
  public async Task<CustomCodeOverview[]> GetCustomCodeOverviewByStockMap(Car car)
  {
    // The file store is checked before reading. A null car, a missing stock map or an absent file
    // returns an empty array without reaching the resolver.
    if (car?.StockMap == null || !await _filesService.Exists(car.VIN, car.Fingerprint, car.StockMap))
    {
      return Array.Empty<CustomCodeOverview>();
    }
    return await GetCustomCodeOverview(car, await _filesService.GetData(car.Fingerprint, car.StockMap));
  }

  /// <summary>
  /// The custom code releases for a stored map file (e.g. a custom map); none when it cannot be
  /// decrypted for this car or is no reference file.
  /// </summary>
  public async Task<CustomCodeOverview[]> GetCustomCodeOverviewByMapContent(Car car, FileDescriptor fileDescriptor)
  {
    // A null decryption result gives an empty array. An exception from Decrypt is not caught here;
    // only extraction and resolution are wrapped below.
    var content = await _fileDecryptor.Decrypt(fileDescriptor);
    return content == null ? Array.Empty<CustomCodeOverview>() : await GetCustomCodeOverview(car, content);
  }

  /// <summary>
  /// The reference version is extracted for the car's ECU architecture and then resolved to
  /// releases. Any exception from either step is logged as a warning and becomes an empty array, so
  /// callers cannot tell a failure from no releases.
  /// </summary>
  private async Task<CustomCodeOverview[]> GetCustomCodeOverview(Car car, byte[] content)
  {
    try
    {
      return await _customCodeResolver.ResolveAvailableAsync(_referenceFileVersionExtractor.Extract(content, car.EcuArchitecture));
    }
    catch (Exception e)
    {
      Logger.Warn(e, "No custom code for the map of {fingerprint}", car.Fingerprint);
      return Array.Empty<CustomCodeOverview>();
    }
  }

  static bool IsAntilagIgnitionCutSupportedEngine(Car car)
  {
    // Like the other features, the hybrid (H) variant is left out.
    return car.IsB58() && !car.IsB58H();
  }

  /// <summary>
  /// True for the five listed engine families; every other engine returns false.
  /// </summary>
  static bool IsHpfpSupportedEngine(Car car)
  {
    // All B46, B48 and B48H from market introduction.
    // All B58 from market introduction.
    // All B58H from market introduction.
    if (car.IsB58() || car.IsB58H() || car.IsB46() || car.IsB48() || car.IsB48H())
    {
      return true;
    }
    return false;
  }

  static bool IsSwitchableMapSupportedEngine(Car car)
  {
    // By operator precedence this reads as (B58 and not B58H) or ((B46 or B48) and not B48H).
    if (car.IsB58() && !car.IsB58H() || (car.IsB46() || car.IsB48()) && !car.IsB48H())
    {
      return true;
    }
    return false;
  }

  static bool IsBurbleOTFSupportedEngine(Car car)
  {
    if (car.IsB58() && !car.IsB58H() || (car.IsB46() || car.IsB48()) && !car.IsB48H())
    {
      return true;
    }
    return false;
  }

  static bool IsMaxCoolingSupportedEngine(Car car)
  {
    if (car.IsB58() && !car.IsB58H() || (car.IsB46() || car.IsB48()) && !car.IsB48H())
    {
      return true;
    }
    return false;
  }

  static bool IsAntilagSupportedEngine(Car car)
  {
    if (car.IsB58() || car.IsB58H())
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// This always returns true, so flame map support depends only on the software tuple check.
  /// </summary>
  static bool IsFlameMapSupportedEngine(Car car)
  {
    return true;
  }

  static bool IsStartupRoarSupportedEngine(Car car)
  {
    return true;
  }

  static bool IsTcuLimiterBypassSupportedEngine(Car car)
  {
    return true;
  }

  /// <summary>
  /// Accepts both the 3076 and the 3081 tuples, unlike the switchable map and antilag lists, which
  /// accept only 3076.
  /// </summary>
  static bool IsHpfpSupportedSoftware(string id, string major, string minor, string patch)
  {
    if (id == "3076" &&
        (major == "080" &&
         (minor == "017" && patch == "003" ||
          minor == "029" && patch == "002") ||
         major == "090" &&
         (minor == "020" && patch == "003" ||
          minor == "060" && patch == "006")) ||
        id == "3081" &&
        (major == "080" &&
         (minor == "017" && patch == "002" ||
          minor == "021" && patch == "002" ||
          minor == "029" && patch == "004") ||
         major == "090" && minor == "010" && patch == "002"))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Only the four 3076 tuples pass; any 3081 software fails here.
  /// </summary>
  static bool IsSwitchableMapSupportedSoftware(string id, string major, string minor, string patch)
  {
    if (id == "3076" &&
        (major == "080" &&
         (minor == "017" && patch == "003" ||
          minor == "029" && patch == "002") ||
         major == "090" &&
         (minor == "020" && patch == "003" ||
          minor == "060" && patch == "006")))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Same tuple set as the HPFP check.
  /// </summary>
  static bool IsBurbleOTFSupportedSoftware(string id, string major, string minor, string patch)
  {
    if (id == "3076" &&
        (major == "080" &&
         (minor == "017" && patch == "003" ||
          minor == "029" && patch == "002") ||
         major == "090" &&
         (minor == "020" && patch == "003" ||
          minor == "060" && patch == "006")) ||
        id == "3081" &&
        (major == "080" &&
         (minor == "017" && patch == "002" ||
          minor == "021" && patch == "002" ||
          minor == "029" && patch == "004") ||
         major == "090" && minor == "010" && patch == "002"))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Same tuple set as the HPFP and burble checks.
  /// </summary>
  static bool IsMaxCoolingSupportedSoftware(string id, string major, string minor, string patch)
  {
    if (id == "3076" &&
        (major == "080" &&
         (minor == "017" && patch == "003" ||
          minor == "029" && patch == "002") ||
         major == "090" &&
         (minor == "020" && patch == "003" ||
          minor == "060" && patch == "006")) ||
        id == "3081" &&
        (major == "080" &&
         (minor == "017" && patch == "002" ||
          minor == "021" && patch == "002" ||
          minor == "029" && patch == "004") ||
         major == "090" && minor == "010" && patch == "002"))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Same 3076-only set as switchable maps; the antilag ignition cut check uses it too.
  /// </summary>
  static bool IsAntilagSupportedSoftware(string id, string major, string minor, string patch)
  {
    if (id == "3076" &&
        (major == "080" &&
         (minor == "017" && patch == "003" ||
          minor == "029" && patch == "002") ||
         major == "090" &&
         (minor == "020" && patch == "003" ||
          minor == "060" && patch == "006")))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// This is an exclusion list: every tuple passes except the two exact ones here, including null
  /// or empty strings.
  /// </summary>
  static bool IsFlameMapSupportedSoftware(string id, string major, string minor, string patch)
  {
    if (
        !(id == "4ACF" && major == "040" && minor == "110" && patch == "005") &&
        !(id == "5C64" && major == "020" && minor == "050" && patch == "006"))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// This always returns true, so startup roar support depends only on the engine check, which also
  /// always passes.
  /// </summary>
  static bool IsStartupRoarSupportedSoftware(string id, string major, string minor, string patch)
  {
    return true;
  }

  /// <summary>
  /// The comparison is exact and case-sensitive; null or any other spelling returns false.
  /// </summary>
  static bool IsTcuLimiterBypassSupportedEcu(string ecuArchitecture)
  {
    return ecuArchitecture == "AURIX";
  }

  /// <summary>
  /// NLog logger named after this class, shared by all instances for the PST lookup messages and
  /// the overview warnings.
  /// </summary>
  static readonly Logger Logger = LogManager.GetCurrentClassLogger();
}
