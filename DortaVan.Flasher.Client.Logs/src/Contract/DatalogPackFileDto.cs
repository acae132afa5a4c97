/*
 * One file in a pack: its name, raw bytes, an optional map id and a flash context string.
 */
namespace DortaVan.Flasher.Client.Logs.Contract
{
    public class DatalogPackFileDto
    {
        public string Filename { get; set; }
        public int? MapId { get; set; }
        public byte[] Content { get; set; }
        public string FlashContext { get; set; }
    }
}
