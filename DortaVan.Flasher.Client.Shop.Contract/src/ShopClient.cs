using System.Threading.Tasks;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Shop.Contract;

namespace DortaVan.Flasher.Client.Shop
{
    /// <summary>
    /// The shop's REST calls; refused credentials come back as a response (Valid false), a refused
    /// request context as HttpClientHandledException.
    /// </summary>
    public class ShopClient : RestHttpClientBase
    {
        public ShopClient(IHttpClientFactory httpClientFactory, string url) : base(url, httpClientFactory)
        {
        }

        public Task<CustomerCheckResponse> CheckUserCredentials(CustomerCheckRequest request)
        {
            return PostAsync<CustomerCheckResponse>("api/shop/customers/check", request);
        }

        public Task<SmsAuthenticationResponse> AuthenticateCustomerBySmsAuth(string phoneNumber)
        {
            return PostAsync<SmsAuthenticationResponse>("api/shop/customers/sms/authenticate",
                new SmsAuthorizationRequest { PhoneNumber = phoneNumber });
        }

        public Task<CustomerCheckResponse> AuthorizeCustomerBySmsAuth(SmsAuthorizationRequest request)
        {
            return PostAsync<CustomerCheckResponse>("api/shop/customers/sms/authorize", request);
        }

        public Task<RegisterCustomerResponse> Register(RegisterCustomerRequest request)
        {
            return PostAsync<RegisterCustomerResponse>("api/shop/customers/register", request);
        }

        public Task<RecoverPasswordResponse> Recover(RecoverPasswordRequest request)
        {
            return PostAsync<RecoverPasswordResponse>("api/shop/customers/recover", request);
        }

        public Task<RegisterCustomerAttributesResponse> RegisterCustomerAttributes(RegisterCustomerAttributesRequest request)
        {
            return PostAsync<RegisterCustomerAttributesResponse>("api/shop/customers/attributes", request);
        }

        public Task<GetOrderItemsToRedeemResponseV2> GetOrderItemsToRedeem(GetOrderItemsToRedeemRequestV2 request)
        {
            return PostAsync<GetOrderItemsToRedeemResponseV2>("api/shop/orderitems/toredeem", request);
        }
    }
}
