using System.IO;
using System.Text;
using System.Threading.Tasks;
using OfficeOpenXml;

namespace DortaVan.Tests.CustomCode
{
    /// <summary>
    /// Maps and template files made in memory for the custom code tests.
    /// </summary>
    internal class TestFiles : DortaVan.CustomCode.Configuration.Templates.Files.ITemplateFileProvider,
        DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.ITemplateFileProvider
    {
        public const string A2L = "ABC9EFGHB";
        private readonly byte[] _content;

        public TestFiles(byte[] content) => _content = content;

        public bool CanRead() => true;

        public Task<Stream> GetAsync() => Task.FromResult<Stream>(new MemoryStream(_content));

        /// <summary>
        /// A PPC sized image with BTLD/PST/DST descriptors and PST/DST info texts "ABCDEFGHB".
        /// </summary>
        public static byte[] CreatePpcMap()
        {
            var map = new byte[0x780000];
            new byte[] { 6, 0, 0, 0x1A, 0x2B, 1, 2, 3 }.CopyTo(map, 0x3FD00);
            new byte[] { 8, 0, 0, 0x30, 0x76, 0x50, 0x11, 0x03 }.CopyTo(map, 0x67FD00);
            new byte[] { 13, 0, 0, 0x00, 0x42, 4, 5, 6 }.CopyTo(map, 0x77FD00);
            foreach (var field in new[] { 0x67FE0C, 0x77FE0C })
            {
                map[field] = 32;
                Encoding.ASCII.GetBytes("ABCDEFGHB".PadRight(30)).CopyTo(map, field + 2);
            }

            return map;
        }

        /// <summary>
        /// Option template workbook: rows of "Locators" and "Values" under their header rows.
        /// </summary>
        public static byte[] CreateTemplate(object[][] locators, object[][] values)
        {
            using var package = new ExcelPackage();
            Fill(package.Workbook.Worksheets.Add("Locators"), new object[] { "A2L", "A2lCharacteristic", "CustomCodeVersion", "EcuParamAddress" }, locators);
            Fill(package.Workbook.Worksheets.Add("Values"), new object[] { "CustomOptionName", "A2lCharacteristic", "ValueName", "Value", "BitSize", "Signed" }, values);
            return package.GetAsByteArray();
        }

        private static void Fill(ExcelWorksheet sheet, object[] header, object[][] rows)
        {
            sheet.Cells[1, 1].LoadFromArrays(new[] { header });
            if (rows.Length > 0)
            {
                sheet.Cells[2, 1].LoadFromArrays(rows);
            }
        }
    }
}
