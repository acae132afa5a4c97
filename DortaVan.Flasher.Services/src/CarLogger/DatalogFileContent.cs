using System.Collections.Generic;

namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// A stored CSV log: the header cells and one value array per row (an empty cell is NaN).
    /// </summary>
    public class DatalogFileContent
    {
        public DatalogFileContent(IReadOnlyList<string> columns, IReadOnlyList<double[]> rows)
        {
            Columns = columns;
            Rows = rows;
        }

        public IReadOnlyList<string> Columns { get; }
        public IReadOnlyList<double[]> Rows { get; }
    }
}
