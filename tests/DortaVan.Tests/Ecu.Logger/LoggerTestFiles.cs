using System.IO;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger.Configuration.Dev;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using OfficeOpenXml;

namespace DortaVan.Tests.Ecu.Logger
{
    /// <summary>Builds template workbooks (first row of each sheet = header) and serves them.</summary>
    internal class XlsxTemplateProvider : ITemplateFileProvider
    {
        private readonly byte[] _content;
        private readonly TemplateFileOptions _options;

        public bool Readable { get; set; } = true;

        public XlsxTemplateProvider(TemplateFileOptions options, params (string Sheet, object[][] Rows)[] sheets)
        {
            _options = options;
            using var package = new ExcelPackage();
            foreach (var (name, rows) in sheets)
            {
                var sheet = package.Workbook.Worksheets.Add(name);
                for (var r = 0; r < rows.Length; r++)
                for (var c = 0; c < rows[r].Length; c++)
                    sheet.Cells[r + 1, c + 1].Value = rows[r][c];
            }

            _content = package.GetAsByteArray();
        }

        public bool CanRead() => Readable;

        public Task<TemplateFileStream> GetAsync() => Task.FromResult(new TemplateFileStream(new MemoryStream(_content), _options));
    }

    internal class TestEnvironment : ILoggerEnvironmentContextAccessor
    {
        public LoggerEnvironmentContext Context { get; } = new("1.0", "1", "test");
    }
}
