/*
 * Builds a User from the outcome of each sign-in route: a customer check with credentials, a
 * registration request with its response, or an SMS code check.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Shop.Contract;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.User
{
    public interface IUserFactory
    {
        User CreateByCustomerCheckResponse(
            CustomerCheckResponse validationResult,
            UserCredentialsDto credentials);

        User CreateByRegisterResponse(
            RegisterCustomerRequest request,
            RegisterCustomerResponse result);


        User CreateBySmsAuthorizeResponse(string phoneNumber,
            string verificationCode,
            CustomerCheckResponse result);

        /// <summary>
        /// WebAuthenticatorResult is a Xamarin.Essentials type, so this route is tied to that
        /// library's web authenticator flow.
        /// </summary>
        User CreateByAuthenticationResult(WebAuthenticatorResult authResult);
    }
}
