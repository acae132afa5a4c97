namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// Side data of one log file (the car and the map or changeset it was logged with), kept in the
    /// cache by file name.
    /// </summary>
    public class LoggerFileAttributes
    {
        public string VIN { get; set; }
        public string Filename { get; set; }
        public int? MapId { get; set; }
        public int? ChangesetId { get; set; }
    }
}
