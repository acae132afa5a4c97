/*
 * Manages the signed-in user: sign-in by credentials, SMS or external provider, registration,
 * sign-out, password recovery and user attributes. The current user lives in the cache under one
 * key and is mirrored into the app context. GetUserFromCache refreshes that mirror on every read,
 * and SetCurrentUser updates the mirror, notification subscriptions and cache together. The
 * credential, SMS and external sign-in paths build a User through the user factory, attach the
 * order items redeemable for the purchases on the user's cars, then store it. Attribute changes
 * are saved locally first and pushed to the shop backend when the user is refetched or signs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Shop;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Cache;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.AppContext;
using NLog;
using Xamarin.Essentials;
using Newtonsoft.Json;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.Cars;

namespace DortaVan.Flasher.Services.User
{
    public class UserService : IUserService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private const string UserCacheKey = "user";

        private readonly ICacheService _cacheService;

        private readonly IShopService _shopService;

        private readonly IClientRequestsFactory _clientRequestsFactory;

        private readonly IUserFactory _userFactory;

        private readonly Services.AppContext.AppContext _appContext;

        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;

        private readonly ICarsService _carsService;

        private readonly Purchases.IPurchaseService _purchaseService;

        private readonly Notifications.INotificationsService _notificationsService;

        public UserService(ICacheService cacheService,
                           IShopService shopService,
                           IClientRequestsFactory clientRequestsFactory,
                           IUserFactory userFactory,
                           IConnectivityStatusAccessor connectivityStatusAccessor,
                           ICarsService carsService,
                           Purchases.IPurchaseService purchaseService,
                           IAppContext appContext,
                           Notifications.INotificationsService notificationsService)
        {
            _cacheService = cacheService;
            _shopService = shopService;
            _clientRequestsFactory = clientRequestsFactory;
            _userFactory = userFactory;
            // Cast to the concrete AppContext; any other IAppContext implementation makes this
            // throw InvalidCastException.
            _appContext = (Services.AppContext.AppContext)appContext;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _carsService = carsService;
            _purchaseService = purchaseService;
            _notificationsService = notificationsService;
        }

        /// <summary>
        /// Reads from the cached user, so it reflects local changes not yet pushed to the backend.
        /// </summary>
        public async Task<UserAttribute> GetCurrentUserAttribute(string key)
        {
            return (await GetUserFromCache()).GetAttribute(key);
        }


        /// <summary>
        /// Updates the attribute on the cached user and writes the whole user back. Pushing to the
        /// backend happens later in SyncUserAttributes.
        /// </summary>
        public async Task<UserAttribute> SetCurrentUserAttribute(UserAttribute userAttribute)
        {
            var user = await GetUserFromCache();
            user.SetAttribute(userAttribute, Logger);
            await SetCurrentUser(user);
            return userAttribute;
        }

        /// <summary>
        /// Replaces only AvailablePurchases on the cached user. A null response leaves the cache
        /// untouched, and errors are logged, not rethrown.
        /// </summary>
        public async Task SyncAvailablePurchases()
        {
            try
            {
                var user = await GetUserFromCache();
                var items = await GetAvailablePurchasesToRedeem(user.Context);
                if (items != null)
                {
                    user.AvailablePurchases = items.Items;
                    await SetCurrentUser(user);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SyncAvailablePurchases error");
            }
        }

        /// <summary>
        /// Refreshes the cached user from the backend. Failures are logged and swallowed so startup
        /// continues, including a retail mode mismatch, which clears the cache.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                Logger.Info("Initializing user context");
                await FetchCurrentUser();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "User context initialization failed");
            }
        }

        public async Task<User> GetCurrentUser()
        {
            return await GetUserFromCache();
        }

        public async Task DecrementOrderItemQuantity(string orderItemId)
        {
            try
            {
                var user = await GetUserFromCache();

                if (user == null)
                {
                    throw new InvalidOperationException("User should not be null here");
                }

                var orderItemRef = user.GetRedeemableOrderItem(orderItemId);

                if (orderItemRef == null)
                {
                    throw new InvalidOperationException("Critical: OrderItemRef must exists");
                }

                // The cached item is changed in place, then persisted by SetCurrentUser.
                orderItemRef.Quantity -= 1;

                await SetCurrentUser(user);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DecrementOrderItemQuantity failed");
                throw;
            }
        }

        public async Task<UserRegistrationType> Register(RegisterCustomerRequest registrationRequest)
        {
            try
            {
                // Overwrites the password on the caller's request object with its Base64 form
                // before sending.
                registrationRequest.Credentials.Password = EncryptPassword(registrationRequest.Credentials.Password);
                var response = await RegisterUserInApi(registrationRequest);

                // Only a successful status creates and caches a user; other statuses are just
                // returned.
                if (response.Status == UserRegistrationType.Success)
                {
                    var user = _userFactory.CreateByRegisterResponse(registrationRequest, response);
                    await SetCurrentUser(user);
                }

                Logger.Info("User \"{Email}\" has ben signed in succesfully", registrationRequest.Credentials.Email);
                return response.Status;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Registration error");
                throw;
            }
        }

        public async Task<SmsAuthenticationStatus>  AuthenticateBySms(string phoneNumber)
        {
            try
            {
                SmsAuthenticationResponse response = await _shopService.AuthenticateCustomerBySmsAuth(phoneNumber);
                Logger.Info("AuthenticateBySms attempt finished. Result: \"{Status}\"", response?.Status);
                // A null response is reported as ValidationFailed rather than thrown.
                return response?.Status ?? SmsAuthenticationStatus.ValidationFailed;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Authentication by sms error");
                throw;
            }
        }

        public async Task SignInBySmsProvider(string phoneNumber, string verificationCode)
        {
            try
            {
                var authorizationRequest = _clientRequestsFactory.CreateSmsAuthorizationRequest(phoneNumber, verificationCode);
                var shopCheckResponse = await _shopService.AuthorizeCustomerBySmsAuth(authorizationRequest);
                shopCheckResponse.ValidatedCustomerCheckResponse();

                var user = _userFactory.CreateBySmsAuthorizeResponse(phoneNumber, verificationCode, shopCheckResponse);

                // The SMS user gets its redeemable items before caching, like the other sign-in
                // paths.
                var items = await GetAvailablePurchasesToRedeem(user.Context);
                if (items != null)
                {
                    user.AvailablePurchases = items.Items;
                }

                await SetCurrentUser(user);


                Logger.Info("User \"{Email}\" has been signed in succesfully", user.Context.Credentials.Email);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Authorization by sms error");
                throw;
            }
        }

        public async Task SignInByExternalProvider(string scheme)
        {
            try
            {
                var authResult = await _shopService.AuthenticateCustomerByExternalAuth(scheme);
                var user = await GetUserByAuthenticationResult(authResult);
                await SetCurrentUser(user);

                Logger.Info("User \"{Email}\" has been signed in succesfully", user.Context.Credentials.Email);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SignIn error");
                throw;
            }
        }

        public async Task SignIn(UserCredentialsDto credentials)
        {
            try
            {
                // Changes the caller's credentials object, so the backend receives the Base64 form
                // through GetUserFromApi.
                credentials.Password = EncryptPassword(credentials.Password);

                var user = await GetUserFromApi(credentials);

                await SetCurrentUser(user);

                Logger.Info("User \"{Email}\" has ben signed in succesfully", user.Context.Credentials.Email);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "SignIn error");
                throw;
            }
        }

        private async Task<User> FetchCurrentUser()
        {
            Logger.Info("Fetching current user data");

            try
            {
                var userFromCache = await GetUserFromCache();
                // No cached user means nobody is signed in, so nothing is fetched.
                if (userFromCache == null)
                {
                    return null;
                }

                // A user cached under a different retail mode is rejected, and the catch below
                // clears the cached user.
                if (userFromCache.RetailMode != _appContext.RetailMode)
                {
                    throw new UserAuthenticationException(Localization.Resources.AppResources.User_RetailMode_Missmatch);
                }

                var userFromApi = await GetUserFromApi(userFromCache.Context.Credentials);

                // Runs before the cache is overwritten, so unsynced local attributes are still
                // there to push.
                await SyncUserAttributes(userFromCache, userFromApi);
                await SetCurrentUser(userFromApi);
                return userFromApi;
            }
            catch(UserAuthenticationException ex)
            {
                Logger.Info(ex, "Authorization error on user fetching info");
                // Clearing goes through SetCurrentUser, so the app context, subscriptions and
                // cache all drop the user.
                await this.SetCurrentUser(null);
                throw ex;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Cannot fetch user data");
                throw;
            }
        }

        private async Task SyncUserAttributes(User userFromCache, User userFromApi = null)
        {
            // A null attribute list counts as nothing to sync, and no request is made.
            List<UserAttribute> unsynchedUserAttributes = userFromCache.Attributes?.Where(x => !x.Synced).ToList() ?? new List<UserAttribute>();
            if (unsynchedUserAttributes.Any())
            {
                Logger.Info("SyncUserAttributes Syncing attributes: {Attributes}", string.Join(", ", unsynchedUserAttributes.Select(x => x.Key + "|" + x.Value)));

                var request = _clientRequestsFactory.CreateRegisterCustomerAttributesRequest(userFromCache.Context, unsynchedUserAttributes);
                var response = await _shopService.RegisterCustomerAttributes(request);

                // With a response and an API user, that user's attributes become the backend's
                // list, all marked Synced. Otherwise the API user keeps the attributes the factory
                // gave it.
                if (response != null && userFromApi != null)
                {
                    userFromApi.Attributes = response.Attributes?.Select(x => new UserAttribute() { Key = x.Key, Value = x.Value, Synced = true })?.ToList() ?? new List<UserAttribute>();
                }
            }
        }

        private async Task<RegisterCustomerResponse> RegisterUserInApi(RegisterCustomerRequest request)
        {
            // Fails fast when offline instead of calling the shop service.
            if (!await _connectivityStatusAccessor.IsConnected())
            {
                throw new InvalidOperationException("Cannot validate user credentials - backend not available");
            }

            var response = await _shopService.Register(request);
            Logger.Info("User registration finished. Result: \"{result}\"", JsonConvert.SerializeObject(response));

            if (response == null)
            {
                throw new InvalidOperationException("Cannot register user");
            }

            // Backend errors travel in UserRegistrationException to the caller.
            if (!response.Success)
            {
                throw new UserRegistrationException(response.Errors);
            }

            return response;
        }

        public async Task SignOut()
        {
            User user = await GetCurrentUser();

            if (user != null)
            {
                // Pushes pending attribute changes before the cached user is cleared. No API user
                // is passed, so only the push happens.
                await SyncUserAttributes(user);
            }

            await SetCurrentUser(null);
        }

        public async Task<RecoverPasswordStatus> RecoverPassword(string email)
        {
            try
            {
                var response = await _shopService.Recover(new RecoverPasswordRequest()
                {
                    Email = email
                });

                // A null response is turned into an exception, so the caller never receives a
                // default status.
                if (response == null)
                {
                    throw new Exception("Invalid response");
                }

                Logger.Info("RecoverPassword for \"{Email}\" sent.", email);
                return response.Status;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecoverPassword error");
                throw;
            }
        }

        /// <summary>
        /// Shared by SignIn and FetchCurrentUser. It checks the credentials, builds the user from
        /// the response and attaches redeemable items when the shop returns any.
        /// </summary>
        private async Task<User> GetUserFromApi(UserCredentialsDto credentials)
        {
            var response = await CheckCustomer(credentials);

            var user = _userFactory.CreateByCustomerCheckResponse(response, credentials);

            var items = await GetAvailablePurchasesToRedeem(user.Context);
            if (items != null)
            {
                user.AvailablePurchases = items.Items;
            }

            return user;
        }

        private async Task<User> GetUserByAuthenticationResult(WebAuthenticatorResult authResult)
        {
            
            // Logs only the property keys, not their values.
            Logger.Info("WebAuthenticatorResult processing started. Data: \"{result}\"", authResult?.Properties == null ? null : string.Join(", ", authResult.Properties.Keys));

            authResult.ValidateWebAuthenticatorResult();

            var user = _userFactory.CreateByAuthenticationResult(authResult);

            var items = await GetAvailablePurchasesToRedeem(user.Context);
            if (items != null)
            {
                user.AvailablePurchases = items.Items;
            }

            return user;

        }

        private async Task<User> GetUserFromCache()
        {
            // Every read also sets CurrentUser in the app context to whatever the cache returns,
            // null included.
            var user = await _cacheService.GetObject<User>(UserCacheKey);
            _appContext.CurrentUser = user;
            return user;
        }

        private async Task SetCurrentUser(User user)
        {
            Logger.Info("Setting current user: \"{user}\"", user?.Context?.Credentials?.Email);
            // The app context is updated first, then notification topics are resubscribed for the
            // user and all cars, and the cache is written last. A failure while subscribing leaves
            // the cache unchanged while the context already holds the new user.
            _appContext.CurrentUser = user;

            await _notificationsService.SubscribeToUserTopics(user, await _carsService.GetAll());

            await this._cacheService.InsertObject(UserCacheKey, user);
        }

        /// <summary>
        /// Produces the Base64 form of the UTF-8 bytes. For example, "ab" (bytes 0x61 0x62) becomes
        /// "YWI=".
        /// </summary>
        private static string EncryptPassword(string password) => Convert.ToBase64String(Encoding.UTF8.GetBytes(password));


        private async Task<GetOrderItemsToRedeemResponseV2> GetAvailablePurchasesToRedeem(UserContextDto context)
        {
            // Builds one consumer per car from its VIN and the product ids of the purchases
            // recorded under the car's fingerprint. Cars are queried one after another, and with
            // no cars an empty list is still sent.
            var userConsumers = new List<UserConsumerDto>();
            foreach (var car in await _carsService.GetAll())
            {
                var purchases = await _purchaseService.GetPurchases(car.Fingerprint);

                userConsumers.Add(new UserConsumerDto()
                {
                    Licenses = purchases.Select(p => p.ProductId).ToList(),
                    VIN = car.VIN
                });
            }

            var request = _clientRequestsFactory.CreateGetOrderItemsToRedeemRequest(context, userConsumers);

            return await _shopService.GetOrderItemsToRedeem(request);
        }

        /// <summary>
        /// Fails fast when offline; the response is validated before it is returned to
        /// GetUserFromApi.
        /// </summary>
        private async Task<CustomerCheckResponse> CheckCustomer(UserCredentialsDto credentials)
        {
            if (!await _connectivityStatusAccessor.IsConnected())
            {
                throw new InvalidOperationException("Cannot validate user credentials - backend not available");
            }

            var request = _clientRequestsFactory.CreateCustomerCheckRequest(credentials);

            var response = await _shopService.CheckUserCredentials(request);
            response.ValidatedCustomerCheckResponse();

            return response;
        }
    }
}
