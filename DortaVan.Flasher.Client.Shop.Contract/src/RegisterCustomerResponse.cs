using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Success is false when the shop refused the registration; Errors then tells why.
    /// </summary>
    public class RegisterCustomerResponse
    {
        public bool Success { get; set; }

        public UserRegistrationType Status { get; set; }

        public List<string> Errors { get; set; }

        public string CustomerId { get; set; }

        public List<string> Roles { get; set; }
    }
}
