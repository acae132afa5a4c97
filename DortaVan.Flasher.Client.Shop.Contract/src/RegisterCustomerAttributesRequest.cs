/*
 * Carries a request context plus the customer attributes to register; both properties start null
 * until assigned.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class RegisterCustomerAttributesRequest
    {
        public RequestContextDto Context { get; set; }

        public List<CustomerAttribute> Attributes { get; set; }
    }
}
