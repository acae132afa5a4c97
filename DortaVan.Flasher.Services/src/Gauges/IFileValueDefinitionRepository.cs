/*
 * A value definition repository that also loads custom logger definitions for a VIN from CSV bytes
 * or an Excel sheet, and can delete them.
 */
namespace DortaVan.Flasher.Services.Gauges
{
    public interface IFileValueDefinitionRepository : IValueDefinitionRepository
    {
        void UploadFromCsv(string vin, byte[] data);

        void UploadFromExcel(string vin, string filePath, int sheetNumber);

        void DeleteCustomLoggerDefinitions(string vin);
    }
}
