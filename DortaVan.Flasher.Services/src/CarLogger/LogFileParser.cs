using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// Reads a CSV log written by LoggerFileMeasurementHandler: a header row of (quoted) column names,
    /// then rows of InvariantCulture numbers.
    /// </summary>
    public class LogFileParser : ILogFileParser
    {
        private readonly ILoggerFileService _loggerFileService;

        public LogFileParser(ILoggerFileService loggerFileService)
        {
            _loggerFileService = loggerFileService;
        }

        public async Task<DatalogFileContent> Parse(string vin, string fileName)
        {
            var file = await _loggerFileService.GetFile(vin, fileName);
            var lines = Encoding.UTF8.GetString(file.cnt)
                .Split('\n')
                .Select(x => x.TrimEnd('\r'))
                .Where(x => x.Length > 0)
                .ToList();
            if (lines.Count == 0)
            {
                return new DatalogFileContent(new List<string>(), new List<double[]>());
            }

            var rows = lines.Skip(1)
                .Select(line => line.Split(',')
                    .Select(cell => cell.Length == 0 ? double.NaN : double.Parse(cell, CultureInfo.InvariantCulture))
                    .ToArray())
                .ToList();
            return new DatalogFileContent(SplitHeader(lines[0]), rows);
        }

        /// <summary>
        /// Splits at commas outside double quotes; cells are trimmed and unquoted.
        /// </summary>
        private static List<string> SplitHeader(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            var quoted = false;
            foreach (var c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    cells.Add(cell.ToString().Trim());
                    cell.Clear();
                }
                else
                {
                    cell.Append(c);
                }
            }

            cells.Add(cell.ToString().Trim());
            return cells;
        }
    }
}
