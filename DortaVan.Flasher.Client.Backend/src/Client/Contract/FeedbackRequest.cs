using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// No JsonProperty attributes here, so the JSON keys follow the C# names "Message" and
    /// "Fields".
    /// </summary>
    public class FeedbackRequest
    {
        public string Message { get; set; }
        public Dictionary<string, string> Fields { get; set; }
    }
}
