using System.Threading.Tasks;
using DortaVan.Flasher.Client.Shop.Contract;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Client.Shop
{
    /// <summary>
    /// The shop's customer and order-item calls. Lives in DortaVan.Flasher.Services because the external sign-in answers
    /// with a Xamarin.Essentials type.
    /// </summary>
    public interface IShopService
    {
        Task<CustomerCheckResponse> CheckUserCredentials(CustomerCheckRequest request);

        Task<SmsAuthenticationResponse> AuthenticateCustomerBySmsAuth(string phoneNumber);

        Task<CustomerCheckResponse> AuthorizeCustomerBySmsAuth(SmsAuthorizationRequest request);

        Task<WebAuthenticatorResult> AuthenticateCustomerByExternalAuth(string scheme);

        Task<RegisterCustomerResponse> Register(RegisterCustomerRequest request);

        Task<RecoverPasswordResponse> Recover(RecoverPasswordRequest request);

        Task<RegisterCustomerAttributesResponse> RegisterCustomerAttributes(RegisterCustomerAttributesRequest request);

        Task<GetOrderItemsToRedeemResponseV2> GetOrderItemsToRedeem(GetOrderItemsToRedeemRequestV2 request);
    }
}
