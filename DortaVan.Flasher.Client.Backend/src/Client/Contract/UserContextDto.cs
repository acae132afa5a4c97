/*
 * Identifies the user for backend requests by a customer id and by email and password or external
 * auth credentials.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class UserContextDto
    {
        /// <summary>
        /// This property and Credentials have no JsonProperty, so they are written as "CustomerId"
        /// and "Credentials", unlike the camelCase names elsewhere.
        /// </summary>
        public string CustomerId { get; set; }

        public UserCredentialsDto Credentials { get; set; }
    }

    public class UserCredentialsDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("externalAuthId")]
        public string ExternalAuthId { get; set; }

        [JsonProperty("externalAuthType")]
        public string ExternalAuthType { get; set; }
    }
}
