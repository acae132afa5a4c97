namespace DortaVan.Flasher.Commands.Models
{
    /// <summary>
    /// A single diagnostic trouble code with its text.
    /// </summary>
    public class DtcCode
    {
        /// <summary>
        /// Kod
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Opis
        /// </summary>
        public string Description { get; set; }
    }
}
