/*
 * Loads per-vehicle gauge value definitions from a logger_definitions.csv file in the car's logger
 * folder and keeps the most recent result in memory. The CSV gets into that folder in one of two
 * ways: as raw bytes, or by converting one sheet of an Excel workbook. A delete removes it
 * together with a same-named copy in public storage. An upload or a successful delete nulls the
 * cache, so the next GetValueDefinitions call reads the file again. Reading happens only in dev
 * mode or when the dev CSV upload flag is set, and each row becomes a ValueDefinition whose
 * converter scales raw bytes by a factor and an offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Files;
using NLog;
using OfficeOpenXml;

namespace DortaVan.Flasher.Services.Gauges
{
    public class FileValueDefinitionRepository : IFileValueDefinitionRepository
    {
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IDevModeAccessor _devModeAccessor;
        /// <summary>
        /// The cache holds the definitions of the last requested VIN. It is reloaded when another
        /// vin is requested or an upload or delete clears it.
        /// </summary>
        private IReadOnlyList<ValueDefinition> _cachedValueDefinitions;
        /// <summary>
        /// VIN whose definitions are in the cache; string != is ordinal and case-sensitive, so the
        /// same VIN in different casing triggers a reload.
        /// </summary>
        private string _cachedVin;

        public FileValueDefinitionRepository(IDirectoryPathFactory directoryPathFactory,
            IDevModeAccessor devModeAccessor)
        {
            _directoryPathFactory = directoryPathFactory;
            _devModeAccessor = devModeAccessor;
        }
        
        public IReadOnlyList<ValueDefinition> GetValueDefinitions(string vin)
        {
            // Reloads on a null cache or a VIN change. An empty result from LoadFromFile is not
            // null, so a failed or non-dev load stays cached for that VIN until an upload or
            // delete clears it.
            if (_cachedValueDefinitions == null || _cachedVin != vin)
            {
                _cachedValueDefinitions = LoadFromFile(vin);
                _cachedVin = vin;
            }
            return _cachedValueDefinitions;
        }

        /// <summary>
        /// Overwrites any existing definitions file for the VIN with the bytes as given, without
        /// checking their format, so parse errors only show up at the next load.
        /// </summary>
        public void UploadFromCsv(string vin, byte[] data)
        {
            var destFile = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), "logger_definitions.csv");
            File.WriteAllBytes(destFile, data);

            ClearCachedValueDefinitions();
        }

        /// <summary>
        /// Converts sheet sheetNumber of the workbook at fileNameInput to the same CSV path the
        /// loader reads, replacing any earlier file; the package is disposed before the cache is
        /// cleared.
        /// </summary>
        public void UploadFromExcel(string vin, string fileNameInput, int sheetNumber)
        {
            Logger.Info("Loading sheet number [{sheetNumber}] from [{filePath}] as excel file...", sheetNumber,
                fileNameInput);

            var fileNameOutput = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), "logger_definitions.csv");

            using (var sourceExcelFile = new ExcelPackage(new FileInfo(fileNameInput)))
            {
                EpplusCsvConverter.ConvertToCsv(sourceExcelFile, sheetNumber, fileNameOutput);
            }
            ClearCachedValueDefinitions();
            Logger.Info("Successfully converted to CSV: [{fileNameOutput}]", fileNameOutput);
        }

        /// <summary>
        /// Only the list is nulled and _cachedVin stays, because a null list alone makes the next
        /// GetValueDefinitions call reload.
        /// </summary>
        private void ClearCachedValueDefinitions()
        {
            _cachedValueDefinitions = null;
        }

        /// <summary>
        /// Removes both the per-car definitions file and a file of the same name in public storage,
        /// and a missing file is only logged. Any exception is logged at Info level and swallowed,
        /// and in that case the cache is not cleared.
        /// </summary>
        public void DeleteCustomLoggerDefinitions(string vin)
        {
            try
            {
                var filenameInputLocation = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), "logger_definitions.csv");

                if (File.Exists(filenameInputLocation))
                {
                    Logger.Info("Deleting custom logger definitions: [{filename}]", filenameInputLocation);
                    File.Delete(filenameInputLocation);
                }
                else
                {
                    Logger.Info("No custom logger definitions found to delete...");
                }
                var filenameBackup = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger_definitions.csv");
                if (File.Exists(filenameBackup))
                {
                    Logger.Info("Deleting custom logger definitions (filenameBackup): [{filenameBackup}]", filenameBackup);
                    File.Delete(filenameBackup);
                }
                else
                {
                    Logger.Info("No (filenameBackup) custom logger definitions found to delete...");
                }

                ClearCachedValueDefinitions();
            }
            catch
            {
                Logger.Info("Failed to delete custom logger definitions");
            }
        }

        /// <summary>
        /// Iterator: nothing is read until the caller enumerates, so exceptions from file access or
        /// parsing are raised inside LoadFromFile's ToArray and caught there. Every line, including
        /// the first, is parsed as a data row.
        /// </summary>
        private IEnumerable<ValueDefinition> LoadFromFileInternal(string vin)
        {
            Logger.Info("Loading from file internal...");

            // Each match is one CSV field and carries its leading comma for every field but the
            // first. A quoted field may contain commas and doubled quotes, and the doubled quotes
            // are kept as written after the outer quotes are trimmed.
            var regex = new Regex("(?:^|,)(\"(?:[^\"]+|\"\")*\"|[^,]*)", RegexOptions.Compiled);

            var filename = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), "logger_definitions.csv");

            if (File.Exists(filename))
            {
                Logger.Info("filepath: {filepath}", filename);

                foreach (var line in File.ReadLines(filename))
                {
                    var matches = regex.Matches(line);

                    // Column order is gauge type, address, data type, length, value type, factor,
                    // offset, endianness, title, unit, module id. Spaces are stripped from every
                    // field except title and unit, then the leading comma and surrounding quotes
                    // are trimmed. A line with fewer than eleven fields throws, and the whole load
                    // returns empty.
                    var typeRaw = matches[0].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var addressRaw = matches[1].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var dataTypeRaw = matches[2].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var lengthRaw = matches[3].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var type = matches[4].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var factorRaw = matches[5].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var offsetRaw = matches[6].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var dataEndianness = matches[7].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');
                    var title = matches[8].Value.TrimStart(',', '"').TrimEnd('"');
                    var unit = matches[9].Value.TrimStart(',', '"').TrimEnd('"');
                    var moduleId = matches[10].Value.Replace(" ", "").TrimStart(',', '"').TrimEnd('"');


                    // The address is hex, so "1A2B" becomes 6699, and an empty or zero address
                    // gives null. The data type is hex with empty meaning 0, the length is
                    // decimal, the unit gets a "__" prefix, and the gauge type must name a
                    // GaugeTypes member exactly.
                    yield return new ValueDefinition(
                        (GaugeTypes)Enum.Parse(typeof(GaugeTypes), typeRaw),
                        string.IsNullOrEmpty(addressRaw) ? null :
                        (Convert.ToUInt16(addressRaw, 16) != 0 ? Convert.ToUInt16(addressRaw, 16) : (ushort?)null),
                        string.IsNullOrEmpty(dataTypeRaw) ? 0 : Convert.ToUInt32(dataTypeRaw, 16),
                        uint.Parse(lengthRaw),
                        title,
                        "__" + unit,
                        x =>
                        {
                            // Factor and offset are parsed with the invariant culture on every
                            // conversion, not at load time, so a bad number only throws when a
                            // value is converted. Example: int16 bytes {0x10, 0x00} on a
                            // little-endian platform give 16, and with factor 0.1 and offset -40
                            // the result is -38.4.
                            var factor = double.Parse(factorRaw, CultureInfo.InvariantCulture);
                            var offset = double.Parse(offsetRaw, CultureInfo.InvariantCulture);
                            switch (type.ToLower())
                            {
                                // "byte" is read as signed. Multi-byte types use BitConverter in
                                // the platform's byte order from index 0, and "long" and "ulong"
                                // are 32-bit here. An unrecognised value type throws at conversion
                                // time.
                                case "byte":
                                case "sbyte":
                                case "int8":
                                    return unchecked((sbyte)x[0]) * factor + offset;

                                case "ubyte":
                                case "uint8":
                                    return x[0] * factor + offset;

                                case "sword":
                                case "int16":
                                    return BitConverter.ToInt16(x, 0) * factor + offset;

                                case "uword":
                                case "uint16":
                                    return BitConverter.ToUInt16(x, 0) * factor + offset;

                                case "long":
                                case "int32":
                                    return BitConverter.ToInt32(x, 0) * factor + offset;

                                case "ulong":
                                case "uint32":
                                    return BitConverter.ToUInt32(x, 0) * factor + offset;

                                default:
                                    throw new ArgumentException("unknown type " + type);
                            }
                        },
                        moduleId,
                        2,
                        int.Parse(dataEndianness),
                        true
                    );
                }
                Logger.Info("Finished loading file with no lines to read? Should have returned with results by now...");
            }
            else
            {
                Logger.Info("filepath does not exist!");
            }
        }

        /// <summary>
        /// Returns an empty array unless dev mode or the dev CSV upload flag is on. ToArray forces
        /// the lazy parse inside the try, so any error is logged and also yields an empty array
        /// rather than a partial list.
        /// </summary>
        private ValueDefinition[] LoadFromFile(string vin)
        {
            try
            {
                if (_devModeAccessor.IsDevMode()
                    || _devModeAccessor.IsDevUploadLoggerVariablesCsv())
                {
                    return LoadFromFileInternal(vin).ToArray();
                }
                else
                {
                    return new ValueDefinition[]
                    {
                    };
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new ValueDefinition[]
                {
                };
            }
        }
    }
}
