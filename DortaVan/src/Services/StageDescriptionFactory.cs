/*
 * Builds a StageDescription for a car and a purchasable product: headlines, sublines, text blocks
 * and bullet lists, all taken from localized resources. CreateAsync switches on the product type.
 * The flasher, bundle, ultimate, custom map and stock products get mostly fixed text. The three
 * stage products also ask the injected compatibility service for supported fuels, switchable map
 * slots and the base map fuel name. Variant texts are chosen by the car's engine family checks,
 * the ECU architecture string and, for Mini cars in stages 1 and 2, the stock power band.
 * Multi-line resources become lists by splitting on '\n', trimming each line and dropping blank
 * ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using DortaVan.Models;

namespace DortaVan.Services
{
    /// <summary>
    /// Stateless apart from the injected compatibility service, so one instance can build
    /// descriptions for any number of cars.
    /// </summary>
    public class StageDescriptionFactory : IStageDescriptionFactory
    {
        /// <summary>
        /// Used by the stage builders for map slot lines, base map fuel name, switchable map
        /// support and the fuel check on each changeset.
        /// </summary>
        private readonly ICarCompatabilityService _carCompatabilityService;

        public StageDescriptionFactory(ICarCompatabilityService carCompatabilityService)
        {
            _carCompatabilityService = carCompatabilityService;
        }

        /// <summary>
        /// Only the three stage branches await the compatibility service; the other branches build
        /// their result without awaiting anything.
        /// </summary>
        public async Task<StageDescription> CreateAsync(Car car, FlashAllowanceItem flashAllowanceItem)
        {
            switch (flashAllowanceItem.ProductType)
            {
                case FlashAllowanceProductType.Flasher:
                    return GetFlasherDescription(car);
                case FlashAllowanceProductType.OtsBundle:
                    return GetOtsBundlerDescription(car);
                case FlashAllowanceProductType.Ultimate:
                    return GetUltimateDescription(car);
                case FlashAllowanceProductType.CustomMap:
                    return GetCustomMapDescription(car);
                case FlashAllowanceProductType.Stock:
                    return GetStockDescription(car);
                case FlashAllowanceProductType.OtsStage1:
                    return await GetStage1DescriptionAsync(car, flashAllowanceItem);
                case FlashAllowanceProductType.OtsStage2:
                    return await GetStage2DescriptionAsync(car, flashAllowanceItem);
                case FlashAllowanceProductType.OtsStage2_5:
                    return await GetStage25DescriptionAsync(car, flashAllowanceItem);
                default:
                    // A product type not listed above gets a StageDescription with every field
                    // left at its default, not an exception.
                    return new StageDescription();
            }
        }

        /// <summary>
        /// Always asks for the requested product's slot list, not the last flashed one. The lines are joined with '\n' here, and the
        /// stage builders split them again, trim each one and drop blank ones.
        /// </summary>
        private async Task<string> GetSwitchableMapsDescriptionAsync(Car car, FlashAllowanceItem flashAllowanceItem)
        {
            var switchableMapsSlotDescriptionList
                = await _carCompatabilityService.GetSwitchableMapsSlotDescriptionListAsync(car, useLastFlashedChangeset: false,
                    flashAllowanceItem.ProductType, null);
            // If the service returns no slots, this yields an empty string. Splitting it later
            // gives a single empty entry, which the blank filter drops, so List4 ends up empty.
            return string.Join('\n', switchableMapsSlotDescriptionList.ToArray());
        }

        /// <summary>
        /// For any product other than the three stage types, CreateSupportedFuelList returns an
        /// empty list, so this returns an empty string.
        /// </summary>
        private string GetSupportedFuelString(Car car, FlashAllowanceItem flashAllowanceItem)
        {
            var supportedFuelList = CreateSupportedFuelList(flashAllowanceItem.ProductType, car);
            return string.Join('\n', supportedFuelList.ToArray());
        }

        /// <summary>
        /// Picks Subline1 and Block2 with nested ternaries: IsB5X first, then "PPC" against
        /// everything else. Here any non-"PPC" architecture gets the Aurix text, and there is no
        /// Mini power branch as in stages 1 and 2. Block1 is fixed stage 2.5 text, while Subline4
        /// and Block2 reuse the stage 2 resources.
        /// </summary>
        private async  Task<StageDescription> GetStage25DescriptionAsync(Car car, FlashAllowanceItem flashAllowanceItem)
        {
            var supportedFuelString = GetSupportedFuelString(car, flashAllowanceItem);
            var switchableMapDescriptionString = await GetSwitchableMapsDescriptionAsync(car, flashAllowanceItem);
            // Parsed once here and passed to IsSwitchableMapSupportedCar inside the List2 filter
            // below.
            var customCodeVersionInstalled =
                CustomCodeVersions.GetCustomCodeVersionFromString(car.EcuMaster.CustomCodeVersionInstalled);

            // The list fields are LINQ queries, not lists. Split runs now, but Select and Where
            // run each time a list is enumerated, so the switchable map support check is called
            // again on every enumeration of List2. Headline2 and Subline4 are null for cars that
            // are not B5X.
            return new StageDescription
            {
                Headline1 = GetEngineNameString(car) + AppResources.Stage_Stage2_5_Headline,
                Headline2 = car.IsB5X() ? AppResources.Stage_Headline1 : null,
                Headline3 = AppResources.Stage_Headline2,
                Headline4 = AppResources.Stage_Headline_SupportedFuelMaps,
                Headline5 = AppResources.Stage_Headline_SwitchableMapSlots,
                Subline5 = AppResources.Stage_Headline_BaseMap,
                Subline6 = _carCompatabilityService.GetLowestCarSwitchableMapFuelTypeName(car, flashAllowanceItem.ProductType),
                Subline1 = car.IsB5X() ?
                    (car.EcuArchitecture == "PPC" ? AppResources.Stage_Stage2_5_Subline1 : AppResources.Stage_Stage2_5_Subline1_Aurix)
                    : (car.EcuArchitecture == "PPC" ? AppResources.B48_Stage_Stage2_5_Subline1 : AppResources.B48_Stage_Stage2_5_Subline1_Aurix),
                Subline4 = car.IsB5X() ? 
                    (car.EcuArchitecture == "PPC" ? AppResources.Stage_Stage2_Subline4 : AppResources.Stage_Stage2_Subline4_Aurix)
                    : null,

                Block1 = AppResources.Stage_Stage2_5_Block1,
                Block2 = car.IsB5X() ? 
                    (car.EcuArchitecture == "PPC" ? AppResources.Stage_Stage2_Block2 : AppResources.Stage_Stage2_Block2_Aurix)
                    : (car.EcuArchitecture == "PPC" ? AppResources.B48_Stage_Stage2_Block2 : AppResources.B48_Stage_Stage2_Block2_Aurix),
                List = AppResources.Stage_StageX_List.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List2Headline = AppResources.Stage_Stage2_List2_Headline,
                List2 = AppResources.Stage_StageX_List2.Split('\n')
                    .Select(x => x.Trim())
                    .Select(s => !_carCompatabilityService.IsSwitchableMapSupportedCar(car, customCodeVersionInstalled) && s.Contains("Switchable") ? "" : s)
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List3 = supportedFuelString.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List4 =  switchableMapDescriptionString.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                Block3 = AppResources.Buy_License_Description_StageFlasher
             };
        }

        /// <summary>
        /// Stage 2 builds the same list fields as stage 2.5. Subline1 and Block2 use switch
        /// expressions whose arms are tried in order, so the first match wins. Both switches test
        /// exact "PPC" and "AURIX" values. A B5X car with any other architecture skips the B5X arms
        /// and falls through to the B48 Aurix default.
        /// </summary>
        private async Task<StageDescription> GetStage2DescriptionAsync(Car car, FlashAllowanceItem flashAllowanceItem)
        {
            var supportedFuelString = GetSupportedFuelString(car, flashAllowanceItem);
            var switchableMapDescriptionString = await GetSwitchableMapsDescriptionAsync(car, flashAllowanceItem);
            var customCodeVersionInstalled =
                CustomCodeVersions.GetCustomCodeVersionFromString(car.EcuMaster.CustomCodeVersionInstalled);

            // In Subline1 the Mini bands are checked as low (up to 170), high (from 224), then
            // middle (169 to 225). The bounds overlap, so a power inside two bands gets the text
            // of the arm listed first. Block2 has only the low Mini band; every other Mini falls
            // through to the architecture arms.
            return new StageDescription
            {
                Headline1 = GetEngineNameString(car) + AppResources.Stage_Stage2_Headline,
                Headline2 = car.IsB5X() ? AppResources.Stage_Headline1 : null,
                Headline3 = AppResources.Stage_Headline2,
                Headline4 = AppResources.Stage_Headline_SupportedFuelMaps,
                Headline5 = AppResources.Stage_Headline_SwitchableMapSlots,
                Subline5 = AppResources.Stage_Headline_BaseMap,
                Subline6 = _carCompatabilityService.GetLowestCarSwitchableMapFuelTypeName(car, flashAllowanceItem.ProductType),
              Subline1 = car switch
              {
                  _ when car.IsB5X() && car.EcuArchitecture == "PPC" => AppResources.Stage_Stage2_Subline1,
                  _ when car.IsB5X() && car.EcuArchitecture == "AURIX" => AppResources.Stage_Stage2_Subline1_Aurix,
                  _ when car.IsMini() && car.StockMap.PowerBetween(int.MinValue, 170) => AppResources.Stage_Stage2_Subline1_Mini_140KW,
                  _ when car.IsMini() && car.StockMap.PowerBetween(224, int.MaxValue) => AppResources.Stage_Stage2_Subline1_Mini_225KW,
                  _ when car.IsMini() && car.StockMap.PowerBetween(169, 225) => AppResources.Stage_Stage2_Subline1_Mini_170KW,
                  _ when car.EcuArchitecture == "PPC" => AppResources.B48_Stage_Stage2_Subline1,
                  _ when car.EcuArchitecture == "AURIX" => AppResources.B48_Stage_Stage2_Subline1_Aurix,
                  _ => AppResources.B48_Stage_Stage2_Subline1_Aurix
              },
                Subline4 = car.IsB5X() ?
                    (car.EcuArchitecture == "PPC" ? AppResources.Stage_Stage2_Subline4 : AppResources.Stage_Stage2_Subline4_Aurix)
                    : null,

                Block1 = AppResources.Stage_Stage2_Block1,
                Block2 = car switch
                {
                    _ when car.IsB5X() && car.EcuArchitecture == "PPC" => AppResources.Stage_Stage2_Block2,
                    _ when car.IsB5X() && car.EcuArchitecture == "AURIX" => AppResources.Stage_Stage2_Block2_Aurix,
                    _ when car.IsMini() && car.StockMap.PowerBetween(int.MinValue, 170) => AppResources.Stage_Stage2_Block2_Mini_140KW,
                    _ when car.EcuArchitecture == "PPC" => AppResources.B48_Stage_Stage2_Block2,
                    _ when car.EcuArchitecture == "AURIX" => AppResources.B48_Stage_Stage2_Block2_Aurix,
                    _ => AppResources.B48_Stage_Stage2_Block2_Aurix
                },

                List = AppResources.Stage_StageX_List.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List2Headline = AppResources.Stage_Stage2_List2_Headline,
                List2 = AppResources.Stage_StageX_List2.Split('\n')
                    .Select(x => x.Trim())
                    .Select(s => !_carCompatabilityService.IsSwitchableMapSupportedCar(car, customCodeVersionInstalled) && s.Contains("Switchable") ? "" : s)
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List3 = supportedFuelString.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List4 =  switchableMapDescriptionString.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),

                Block3 = AppResources.Buy_License_Description_StageFlasher
            };
        }

        /// <summary>
        /// Stage 1 sets no Subline4, and its List2Headline is the stage 1 resource. Block1 uses the
        /// ternary shape: B5X or not, then "PPC" or anything else. Subline1 and Block2 use the
        /// ordered switch shape of stage 2. So one unknown architecture can select Aurix text for
        /// Block1 but a B48 default for Block2.
        /// </summary>
        private async Task<StageDescription> GetStage1DescriptionAsync(Car car, FlashAllowanceItem flashAllowanceItem)
        {
            var supportedFuelString = GetSupportedFuelString(car, flashAllowanceItem);
            var switchableMapDescriptionString = await GetSwitchableMapsDescriptionAsync(car, flashAllowanceItem);
            // Parsed the same way as in the other stage builders, and consumed only by the List2
            // filter.
            var customCodeVersionInstalled =
                CustomCodeVersions.GetCustomCodeVersionFromString(car.EcuMaster.CustomCodeVersionInstalled);
            
            // List2 blanks any resource line containing the exact, case-sensitive word
            // "Switchable" when the car does not support switchable maps, and the blank filter
            // then removes it. For example, an unsupported car loses a line "Switchable maps" but
            // keeps a line "switchable maps" written in lower case.
            return new StageDescription
            {
                Headline1 = GetEngineNameString(car) + AppResources.Stage_Stage1_Headline,
                Headline2 = car.IsB5X() ? AppResources.Stage_Headline1 : null,
                Headline3 = AppResources.Stage_Headline2,
                Headline4 = AppResources.Stage_Headline_SupportedFuelMaps,
                Headline5 = AppResources.Stage_Headline_SwitchableMapSlots,
                Subline5 = AppResources.Stage_Headline_BaseMap,
                Subline6 = _carCompatabilityService.GetLowestCarSwitchableMapFuelTypeName(car, flashAllowanceItem.ProductType),
              Subline1 = car switch
              {
                  _ when car.IsB5X() && car.EcuArchitecture == "PPC" => AppResources.Stage_Stage1_Subline1,
                  _ when car.IsB5X() && car.EcuArchitecture == "AURIX" => AppResources.Stage_Stage1_Subline1_Aurix,
                  _ when car.IsMini() && car.StockMap.PowerBetween(int.MinValue, 170) => AppResources.Stage_Stage1_Subline1_Mini_140KW,
                  _ when car.IsMini() && car.StockMap.PowerBetween(224, int.MaxValue) => AppResources.Stage_Stage1_Subline1_Mini_225KW,
                  _ when car.IsMini() && car.StockMap.PowerBetween(169, 225) => AppResources.Stage_Stage1_Subline1_Mini_170KW,
                  _ when car.EcuArchitecture == "PPC" => AppResources.B48_Stage_Stage1_Subline1,
                  _ when car.EcuArchitecture == "AURIX" => AppResources.B48_Stage_Stage1_Subline1_Aurix,
                  _ => AppResources.B48_Stage_Stage1_Subline1_Aurix
              },
                Block1 = car.IsB5X() ?
                    (car.EcuArchitecture == "PPC" ? AppResources.Stage_Stage1_Block1 : AppResources.Stage_Stage1_Block1_Aurix)
                    : (car.EcuArchitecture == "PPC" ? AppResources.B48_Stage_Stage1_Block1 : AppResources.B48_Stage_Stage1_Block1_Aurix),
                List = AppResources.Stage_StageX_List.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List2Headline = AppResources.Stage_Stage1_List2_Headline,
                List2 = AppResources.Stage_StageX_List2.Split('\n')
                    .Select(x => x.Trim())
                    .Select(s => !_carCompatabilityService.IsSwitchableMapSupportedCar(car, customCodeVersionInstalled) && s.Contains("Switchable") ? "" : s)
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List3 = supportedFuelString.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                List4 =  switchableMapDescriptionString.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),

                Block2 = car switch
                {
                    _ when car.IsB5X() && car.EcuArchitecture == "PPC" => AppResources.Stage_Stage1_Block2,
                    _ when car.IsB5X() && car.EcuArchitecture == "AURIX" => AppResources.Stage_Stage1_Block2_Aurix,
                    _ when car.IsMini() && car.StockMap.PowerBetween(int.MinValue, 170) => AppResources.Stage_Stage1_Block2_Mini_140KW,
                    _ when car.EcuArchitecture == "PPC" => AppResources.B48_Stage_Stage1_Block2,
                    _ when car.EcuArchitecture == "AURIX" => AppResources.B48_Stage_Stage1_Block2_Aurix,
                    _ => AppResources.B48_Stage_Stage1_Block2_Aurix
                },
                Block3 = AppResources.Buy_License_Description_StageFlasher
            };
        }

        /// <summary>
        /// Sets only Headline1 and Block1; unlike most other products there is no license purchase
        /// Block3.
        /// </summary>
        private StageDescription GetStockDescription(Car car)
        {
            return new StageDescription
            {
                Headline1 =  GetEngineNameString(car) + AppResources.ProductType_Stock_Description_Headline,
                Block1 = AppResources.ProductType_Stock_Description_Text
            };
        }

        /// <summary>
        /// The custom map list comes from a single resource split into trimmed, non-blank lines;
        /// like stock, it sets no Block3.
        /// </summary>
        private StageDescription GetCustomMapDescription(Car car)
        {
            return new StageDescription
            {
                Headline1 =  GetEngineNameString(car) + AppResources.Stage_CustomMap,
                Block1 = AppResources.Stage_CustomMap_Block1,
                List = AppResources.Stage_CustomMap_List1.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x))
            };
        }
        /// <summary>
        /// Headline, text and the shared license purchase Block3, with no lists.
        /// </summary>
        private StageDescription GetUltimateDescription(Car car)
        {
            return new StageDescription
            {
                Headline1 = GetEngineNameString(car) + AppResources.ProductType_Ultimate_Description_Headline,
                Block1 = AppResources.ProductType_Ultimate_Description_Text,
                Block3 = AppResources.Buy_License_Description_StageFlasher
            };
        }
        
        /// <summary>
        /// Same shape as the ultimate description, with the map bundle headline and text.
        /// </summary>
        private StageDescription GetOtsBundlerDescription(Car car)
        {
            return new StageDescription
            {
                Headline1 =  GetEngineNameString(car) + AppResources.ProductType_OtsMapBundle_Description_Headline,
                Block1 = AppResources.ProductType_OtsMapBundle_Description_Text,
                Block3 = AppResources.Buy_License_Description_StageFlasher
            };
        }

        /// <summary>
        /// The only non-stage product that fills a list and Block2 besides Block1 and Block3.
        /// </summary>
        private StageDescription GetFlasherDescription(Car car)
        {
            return new StageDescription
            {
                Headline1 = GetEngineNameString(car) + AppResources.ProductType_Flasher_Description_Headline,
                Block1 = AppResources.ProductType_Flasher_Description_Text,
                List = AppResources.ProductType_Flasher_List.Split('\n')
                    .Select(x => x.Trim())
                    .Where(x => !string.IsNullOrWhiteSpace(x)),
                  Block2 = AppResources.ProductType_Flasher_Block2,
                Block3 = AppResources.Buy_License_Description_StageFlasher
            };
        }

        /// <summary>
        /// Any architecture other than exact "PPC", including "AURIX", an unknown value or null,
        /// becomes "Gen 2". For example, EngineCode "N1" with "PPC" gives "N1 Gen 1\n". A blank
        /// engine code gives the missing model resource plus "\n". The trailing newline puts the
        /// product headline that callers append on its own line.
        /// </summary>
        private string GetEngineNameString(Car car)
        {
            var engineNameString = string.IsNullOrWhiteSpace(car.EngineCode) ? AppResources.Stage_MissingEngineModel :  (car.EngineCode + " Gen " + (car.EcuArchitecture == "PPC" ? "1" : "2"));
            engineNameString += "\n";
            return engineNameString;
        }

        /// <summary>
        /// Returns one entry per distinct changeset version name of the matching stage, plus one
        /// entry for each fuel reached through switchable maps. Each product type other than the
        /// three stage types maps to StageType.Stock and returns an empty list.
        /// </summary>
        private List<string> CreateSupportedFuelList(FlashAllowanceProductType productType, Car car)
        {
            var supportedFuelList = new List<string>();
            
            var stageType =
                productType == FlashAllowanceProductType.OtsStage1
                    ? StageType.Stage1
                    : (productType == FlashAllowanceProductType.OtsStage2
                        ? StageType.Stage2
                        : (productType == FlashAllowanceProductType.OtsStage2_5
                            ? StageType.Stage2_5
                            : StageType.Stock));

            if (stageType != StageType.Stock)
            {
                // Keeps changesets of the requested stage type that pass
                // IsChinaSupportedFuelVersion and takes their version names. GroupBy then Key
                // removes duplicates while keeping the order in which names first appear.
                supportedFuelList = car.Changesets
                    .Where(t => t.Type == stageType)
                    .Where(c => _carCompatabilityService.IsChinaSupportedFuelVersion(car, c))
                    .Select(v => v.VersionName)
                    .GroupBy(i => i)
                    .Select(i => i.Key)
                    .ToList();

                // Fuel tokens looked up as plain substrings in the release notes; each token found
                // adds one entry.
                var switchableMapList = new List<string>
                {
                    "E30",
                    "E50",
                    "E85"
                };

                // Applies the same stage and fuel filters again, skips changesets with blank
                // release notes, and keeps those whose notes contain "Switchable Map" with that
                // exact casing. For example, notes reading "Switchable Map E30 and E85" add "E30"
                // and "E85", each with the via-switchable-maps suffix appended.
                foreach (var changeset in car.Changesets
                    .Where(t => t.Type == stageType)
                    .Where(c => _carCompatabilityService.IsChinaSupportedFuelVersion(car, c))
                    .Where(n => !string.IsNullOrWhiteSpace(n.ReleaseNotes))
                    .Where(s => s.ReleaseNotes.Contains("Switchable Map"))
                    .ToList())
                {
                    foreach (var fuelType in switchableMapList)
                    {
                        if (changeset.ReleaseNotes.Contains(fuelType))
                        {
                            supportedFuelList.Add(fuelType + AppResources.Stage_SupportedFuelViaSwitchableMaps);
                        }
                    }
                }

                // Several changesets can report the same fuel, so the combined list is made
                // distinct again. Version names keep their positions, and each fuel entry appears
                // once, in the place where it was first added.
                supportedFuelList = supportedFuelList
                    .GroupBy(x => x)
                    .Select(x => x.Key)
                    .ToList();
            }

            return supportedFuelList;
        }
    }
}
