/*
 * Reads one stored log file of a car, found by VIN and file name, into its parsed content.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger
{
    public interface ILogFileParser
    {
        Task<DatalogFileContent> Parse(string vin, string fileName);
    }
}
