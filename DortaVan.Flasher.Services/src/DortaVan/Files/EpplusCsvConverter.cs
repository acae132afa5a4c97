using System.IO;
using System.Linq;
using OfficeOpenXml;

namespace DortaVan.Files
{
    /// <summary>
    /// Writes one worksheet (counted from 0) as a CSV file: a line per row of the sheet's used range, the cells'
    /// shown texts separated by commas; a text holding a comma or a quote is quoted, its quotes doubled.
    /// </summary>
    public static class EpplusCsvConverter
    {
        public static void ConvertToCsv(ExcelPackage package, int sheetNumber, string csvFilePath)
        {
            var sheet = package.Workbook.Worksheets.ElementAt(sheetNumber);
            var end = sheet.Dimension.End;
            File.WriteAllLines(csvFilePath, Enumerable.Range(1, end.Row).Select(row => string.Join(",",
                Enumerable.Range(1, end.Column).Select(column => Quote(sheet.Cells[row, column].Text)))));
        }

        private static string Quote(string text) =>
            text.IndexOfAny(new[] { ',', '"' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
    }
}
