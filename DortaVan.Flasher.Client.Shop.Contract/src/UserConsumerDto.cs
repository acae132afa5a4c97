using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class UserConsumerDto
    {
        public List<string> Licenses { get; set; }

        public string VIN { get; set; }
    }
}
