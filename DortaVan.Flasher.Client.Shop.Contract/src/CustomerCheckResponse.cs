using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Valid is false when the credentials were refused; CheckStatus then says why.
    /// </summary>
    public class CustomerCheckResponse
    {
        public bool Valid { get; set; }

        public CustomerLoginResults CheckStatus { get; set; }

        public string CustomerId { get; set; }

        public List<string> Roles { get; set; }

        public List<CustomerAttribute> Attributes { get; set; }
    }
}
