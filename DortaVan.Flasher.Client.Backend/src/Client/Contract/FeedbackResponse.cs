using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// With no attribute, the key is "Success"; Newtonsoft matches it case-insensitively when
    /// reading.
    /// </summary>
    public class FeedbackResponse
    {
        public bool Success { get; set; }
    }
}
