/*
 * Supplies the file path for the SQLite cache database.
 */
namespace DortaVan.Cache.Core
{
    public interface IAkavacheDatabasePathProvider
    {
        string GetDatabasePath();
    }
}
