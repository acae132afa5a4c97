/*
 * Builds User objects from four sources: a customer check with known credentials, a registration
 * request and response, web authenticator properties, and an SMS verification. Each public method
 * passes an initializer to CreateUser, which copies RetailMode from the app context before running
 * it. Customer attributes become UserAttribute entries marked as synced. UserRegistrationException
 * carries the registration errors and joins them into its message.
 */
using System;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Client.Shop.Contract;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Services.User
{
    public class UserFactory : IUserFactory
    {
        private readonly IAppContext _appContext;

        public UserFactory(IAppContext appContext)
        {
            _appContext = appContext;
        }

        public User CreateByCustomerCheckResponse(CustomerCheckResponse validationResult, UserCredentialsDto credentials)
        {
            return CreateUser(user =>
            {
                user.Context = new UserContextDto
                {
                    CustomerId = validationResult.CustomerId,
                    Credentials = credentials
                };

                user.Roles = validationResult.Roles;
                user.Attributes = CreateUserAttributes(validationResult.Attributes);
            });
        }

        public User CreateByRegisterResponse(RegisterCustomerRequest request, RegisterCustomerResponse result)
        {
            return CreateUser(user =>
            {
                // The credentials are copied field by field into a new DTO rather than keeping the
                // request's object.
                user.Context = new UserContextDto
                {
                    Credentials = new UserCredentialsDto
                    {
                        Email = request.Credentials.Email,
                        Password = request.Credentials.Password
                    },
                    CustomerId = result.CustomerId,
                };

                // Unlike the other paths, no Attributes are assigned from the registration
                // response.
                user.Roles = result.Roles;
            });
        }

        public User CreateByAuthenticationResult(WebAuthenticatorResult authResult)
        {
            // Percent-encoded backslashes are restored before the JSON is parsed, so "%5C\""
            // becomes "\\\"" and escape sequences in the JSON stay valid. A missing key throws
            // KeyNotFoundException.
            var attributes = authResult.Properties["attributes"]?.Replace("%5C", @"\");
            return CreateUser(user =>
            {
                user.Context = new UserContextDto
                {
                    CustomerId = authResult.Properties["customer_id"],
                    Credentials = new UserCredentialsDto
                    {
                        Email = authResult.Properties["email"],
                        ExternalAuthId = authResult.Properties["external_identifier"],
                        ExternalAuthType = authResult.Properties["external_auth_type"],
                    }
                };

                // The roles property holds a JSON array of strings, such as ["Dealer","Tuner"].
                user.Roles = JsonConvert.DeserializeObject<List<string>>(authResult.Properties["customer_roles"]);
                user.Attributes = CreateUserAttributes(JsonConvert.DeserializeObject<List<CustomerAttribute>>(attributes));
            });
        }

        public User CreateBySmsAuthorizeResponse(string phoneNumber, string verificationCode,
            CustomerCheckResponse result)
        {
            // SMS users get a synthetic email built from the phone number. The external id joins
            // the phone number and the code with a dot, so phone "123" and code "456" give
            // "123.456".
            var context = new UserContextDto
            {
                CustomerId = result.CustomerId,
                Credentials = new UserCredentialsDto
                {
                    Email = phoneNumber + "@shop.tuning-shop.example",
                    ExternalAuthType = "ExternalAuth.SMS",
                    ExternalAuthId = phoneNumber + "." + verificationCode
                }
            };

            return CreateUser(user =>
            {
                user.Context = context;
                user.Roles = result.Roles;
                user.Attributes = CreateUserAttributes(result.Attributes);
            });
        }

        /// <summary>
        /// RetailMode is set before the initializer runs, so an initializer could still override
        /// it.
        /// </summary>
        private User CreateUser(Action<User> initializer)
        {
            var user = new User();
            user.RetailMode = _appContext.RetailMode;
            initializer(user);
            return user;
        }

        /// <summary>
        /// A null list yields an empty list, so users built with this helper never have null
        /// Attributes. Entries are marked Synced because they come from the response.
        /// </summary>
        private static List<UserAttribute> CreateUserAttributes(List<CustomerAttribute> customerAttributes)
        {
            return customerAttributes
                ?.Select(x =>
                    new UserAttribute
                    {
                        Key = x.Key,
                        Value = x.Value,
                        Synced = true
                    })
                .ToList() ?? new List<UserAttribute>();
        }
    }

    public class UserRegistrationException : Exception
    {
        /// <summary>
        /// A null error list gives an empty message and an empty Errors list; ["a","b"] gives the
        /// message "a; b".
        /// </summary>
        public UserRegistrationException(List<string> errors) : base(string.Join("; ", errors ?? new List<string>()))
        {
            Errors = errors ?? new List<string>();
        }

        public List<string> Errors { get; }
    }
}
