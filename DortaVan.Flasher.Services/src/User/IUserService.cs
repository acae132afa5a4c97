/*
 * Declares the app's user account operations, all asynchronous: SMS, credential and
 * external-provider sign-in, sign-out, registration, password recovery, purchase sync, order item
 * decrement, and reading or writing per-user attributes by key.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Shop.Contract;

namespace DortaVan.Flasher.Services.User
{
    public interface IUserService
    {
        Task<SmsAuthenticationStatus> AuthenticateBySms(string phoneNumber);

        Task SignInBySmsProvider(string phoneNumber, string verificationCode);

        Task SignInByExternalProvider(string scheme);

        Task SignIn(UserCredentialsDto credentials);

        Task SignOut();

        Task<User> GetCurrentUser();

        Task Initialize();

        Task SyncAvailablePurchases();

        Task<UserRegistrationType> Register(RegisterCustomerRequest registrationRequest);

        Task<RecoverPasswordStatus> RecoverPassword(string email);

        Task DecrementOrderItemQuantity(string orderItemIdf);

        Task<UserAttribute> GetCurrentUserAttribute(string key);

        /// <summary>
        /// Returns a UserAttribute, so callers get an attribute back from the write rather than
        /// only completion.
        /// </summary>
        Task<UserAttribute> SetCurrentUserAttribute(UserAttribute userAttribute);
    }
}
