/*
 * Places the SQLite cache database in the system temp folder under a fixed file name.
 */
using System.IO;

namespace DortaVan.Cache.Core
{
    public class TempAkavacheDatabasePathProvider : IAkavacheDatabasePathProvider
    {
        public string GetDatabasePath()
        {
            return Path.Combine(Path.GetTempPath(), "mg.db");
        }
    }
}
