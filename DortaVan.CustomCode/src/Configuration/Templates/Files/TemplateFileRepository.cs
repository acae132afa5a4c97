using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration.Templates.Storage;
using NLog;
using OfficeOpenXml;

namespace DortaVan.CustomCode.Configuration.Templates.Files
{
    /// <summary>
    /// Reads the workbook of the first provider that can read: sheet "Locators" holds
    /// CustomCodeOptionDefinitionLocator rows, sheet "Values" CustomCodeOptionDefinitionValue rows,
    /// each under a header row of property names. Numbers may be written as "0x" hex, byte arrays
    /// as hex bytes separated by spaces.
    /// </summary>
    public class TemplateFileRepository : ITemplateFileRepository
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEnumerable<ITemplateFileProvider> _providers;
        private IReadOnlyList<CustomCodeOptionDefinitionLocator> _locators;
        private IReadOnlyList<CustomCodeOptionDefinitionValue> _values;

        public event EventHandler Initialized;

        public TemplateFileRepository(IEnumerable<ITemplateFileProvider> providers)
        {
            _providers = providers;
        }

        /// <summary>
        /// A template that cannot be read yet is logged; the Get methods try again.
        /// </summary>
        public async Task InitializeAsync()
        {
            _locators = null;
            try
            {
                await LoadAsync();
            }
            catch (CustomCodeException e)
            {
                Logger.Warn(e, "Custom code option template could not be loaded");
            }

            Initialized?.Invoke(this, EventArgs.Empty);
        }

        public async Task<IReadOnlyList<CustomCodeOptionDefinitionLocator>> GetLocatorsAsync()
        {
            if (_locators == null)
            {
                await LoadAsync();
            }

            return _locators;
        }

        public async Task<IReadOnlyList<CustomCodeOptionDefinitionValue>> GetValuesAsync()
        {
            if (_locators == null)
            {
                await LoadAsync();
            }

            return _values;
        }

        private async Task LoadAsync()
        {
            var provider = _providers.FirstOrDefault(x => x.CanRead());
            using var stream = provider != null ? await provider.GetAsync() : null;

            if (stream == null)
            {
                throw new CustomCodeException(CustomCodeException.ErrorCodes.CouldNotReadTemplateFileProvider);
            }

            using var package = new ExcelPackage(stream);
            _values = ReadSheet<CustomCodeOptionDefinitionValue>(package.Workbook, "Values");
            _locators = ReadSheet<CustomCodeOptionDefinitionLocator>(package.Workbook, "Locators");
            Logger.Info("Loaded custom code option template: [{Locators}] locators, [{Values}] values", _locators.Count, _values.Count);
        }

        private static List<T> ReadSheet<T>(ExcelWorkbook workbook, string sheetName) where T : new()
        {
            var result = new List<T>();
            var sheet = workbook.Worksheets[sheetName];

            if (sheet?.Dimension == null)
            {
                return result;
            }

            var columns = Enumerable.Range(1, sheet.Dimension.End.Column)
                .Select(c => (Column: c, Property: typeof(T).GetProperty(sheet.Cells[1, c].Text.Trim())))
                .Where(x => x.Property != null)
                .ToList();

            for (var row = 2; row <= sheet.Dimension.End.Row; row++)
            {
                if (columns.All(x => string.IsNullOrWhiteSpace(sheet.Cells[row, x.Column].Text)))
                {
                    continue;
                }

                try
                {
                    var record = new T();
                    foreach (var (column, property) in columns)
                    {
                        property.SetValue(record, ParseCell(sheet.Cells[row, column].Text.Trim(), property.PropertyType));
                    }

                    result.Add(record);
                }
                catch (Exception e)
                {
                    throw new CustomCodeException(CustomCodeException.ErrorCodes.CannotParseTemplateFileRow, $"{sheetName} row {row}: {e.Message}");
                }
            }

            return result;
        }

        private static object ParseCell(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text.Length == 0 ? null : text;
            }

            if (type == typeof(uint))
            {
                return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? Convert.ToUInt32(text.Substring(2), 16)
                    : uint.Parse(text, CultureInfo.InvariantCulture);
            }

            if (type == typeof(bool))
            {
                return text.Length != 0 && text != "0" && (text == "1" || bool.Parse(text));
            }

            return text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => Convert.ToByte(x.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? x.Substring(2) : x, 16))
                .ToArray();
        }
    }
}
