namespace DortaVan.Flasher.Client.Spoolstreet
{
    public class SpoolstreetUploadResponse
    {
        public bool Success { get; set; }
        public SpoolstreetGraph Graph { get; set; }
    }

    public class SpoolstreetGraph
    {
        public string ViewUrl { get; set; }
    }
}
