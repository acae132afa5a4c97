/*
 * Carries a list of customer attributes back; the list stays null until assigned.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class RegisterCustomerAttributesResponse
    {
        public List<CustomerAttribute> Attributes { get; set; }
    }
}
