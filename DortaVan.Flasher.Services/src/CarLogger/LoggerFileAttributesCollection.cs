using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// The attributes of every log file, stored as one cache object; at most one entry per file name.
    /// </summary>
    public class LoggerFileAttributesCollection
    {
        public List<LoggerFileAttributes> Items { get; set; } = new List<LoggerFileAttributes>();

        public static LoggerFileAttributesCollection Empty()
        {
            return new LoggerFileAttributesCollection();
        }

        /// <summary>
        /// Replaces any entry with the same file name.
        /// </summary>
        public void Insert(LoggerFileAttributes attributes)
        {
            Delete(attributes.Filename);
            Items.Add(attributes);
        }

        public LoggerFileAttributes Get(string filename)
        {
            return Items.FirstOrDefault(x => x.Filename == filename);
        }

        public void Delete(string filename)
        {
            Items.RemoveAll(x => x.Filename == filename);
        }
    }
}
