/*
 * Answers which features, custom code versions and OTS map versions fit a given car. Custom code
 * versions are passed both as strings and as System.Version, so several feature checks come in two
 * overloads, with the Version ones taking that version as an extra input. A PST ID with major,
 * minor and patch numbers can stand in for a Car when looking up custom code. Switchable map slot
 * descriptions and custom code overviews are produced asynchronously.
 */
using DortaVan.CustomCode;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars
{
    public interface ICarCompatabilityService
    {
        /// <summary>
        /// The overload taking a Version passes the custom code version itself instead of this
        /// flag.
        /// </summary>
        double GetSwtichableMapMinSupportedVersion(Car car, bool customCode6plus = false);
        bool IsChinaSupportedFuelVersion(Car car, Changeset changeset);
        bool IsOtsMapCompatibleWithCustomCodeVersion(Car car, double otsMapVersion, string customCodeVersion);
        bool IsEqualToCustomCodeNotSupported(string customCodeVersion);
        bool IsAtLeastCustomCodev6x(string customCodeVersion);
        bool IsEqualToCustomCodev69(string customCodeVersion);
        bool IsEqualToCustomCodev60(string customCodeVersion);
        bool IsEqualToCustomCodev54(string customCodeVersion);
        /// <summary>
        /// Returns one version string chosen by PST identity, with getNewestCustomCode defaulting
        /// to true; GetAllAvailablePSTCustomCodeVersions returns the list of candidates instead.
        /// </summary>
        string GetPSTCustomCodeVersion(uint pstId, int pstMajor, int pstMinor, int pstPatch, bool getNewestCustomCode = true);
        List<string> GetAllAvailablePSTCustomCodeVersions(uint pstId, int pstMajor, int pstMinor, int pstPatch);
        string GetCustomCodeForSupportedCar(Car car, bool getNewestCustomCode = true);
        List<string> GetAllCustomCodeVersionsForSupportedCar(Car car);
        /// <summary>
        /// useLastFlashedChangeset defaults to false, productType to Stock and specificFuelType to
        /// null, so a caller may pass the car alone.
        /// </summary>
        Task<List<string>> GetSwitchableMapsSlotDescriptionListAsync(Car car, bool useLastFlashedChangeset = false, FlashAllowanceProductType productType = FlashAllowanceProductType.Stock, string specificFuelType = null);
        string GetLowestCarSwitchableMapFuelTypeName(Car car, FlashAllowanceProductType productType = FlashAllowanceProductType.Stock);
        /// <summary>
        /// Each bound on the OTS map version comes as a double and, in the AsString overload, as
        /// text.
        /// </summary>
        string GetMinSupportedOtsMapVersionForCustomCodeVersionAsString(Car car, string customCodeVersion);
        double GetMinSupportedOtsMapVersionForCustomCodeVersion(Car car, string customCodeVersion);
        string GetMaxSupportedOtsMapVersionForCustomCodeVersionAsString(Car car, string customCodeVersion);
        double GetMaxSupportedOtsMapVersionForCustomCodeVersion(Car car, string customCodeVersion);
        bool IsHpfpSupportedCar(Car car);
        bool IsSwitchableMapSupportedCar(Car car);
        bool IsBurbleOTFSupportedCar(Car car);
        bool IsMaxCoolingSupportedCar(Car car);
        bool IsAntilagSupportedCar(Car car);
        bool IsFlameMapSupportedCar(Car car);
        bool IsStartupRoarSupportedCar(Car car);
        bool IsTcuLimiterBypassSupportedCar(Car car);
        double GetSwtichableMapMinSupportedVersion(Car car, Version customCodeVersion);
        bool IsSwitchableMapSupportedCar(Car car, Version customCodeVersion);
        bool IsBurbleOTFSupportedCar(Car car, Version customCodeVersion);
        bool IsMaxCoolingSupportedCar(Car car, Version customCodeVersion);
        bool IsAntilagSupportedCar(Car car, Version customCodeVersion);
        bool IsRadiatorFlapSupportedCar(Car car);
        bool IsAntilagIgnitionCutSupportedCar(Car car);
        /// <summary>
        /// Returns an int slot number rather than a flag, unlike the other per-car checks.
        /// </summary>
        int GetAntilagEngineSlot(Car car);
        /// <summary>
        /// True for the custom code versions that limit the TCU torque statically; later ones
        /// patch it dynamically.
        /// </summary>
        bool IsTcuLimiterStaticMethodSupportedCustomCodeVersion(Version customCodeVersion);
        /// <summary>Newest first, as the custom code resolver lists them; empty when none fit.</summary>
        Task<CustomCodeOverview[]> GetCustomCodeOverviewByStockMap(Car car);
        /// <summary>
        /// Unlike GetCustomCodeOverviewByStockMap, this overload also takes a file descriptor,
        /// whose map content it uses.
        /// </summary>
        Task<CustomCodeOverview[]> GetCustomCodeOverviewByMapContent(Car car, FileDescriptor fileDescriptor);
    }
}
