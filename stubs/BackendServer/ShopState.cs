// Stands in for the vendor's shop: customers (Base64 passwords checked against a salted hash), SMS
// codes it issues and prints, external sign-in, attributes and the order items a customer can redeem.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using DortaVan.Flasher.Client.Shop.Contract;
using Newtonsoft.Json;

namespace BackendServer
{
    public class Customer
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public string Phone { get; set; }
        public List<string> Roles { get; } = new();
        public Dictionary<string, string> Attributes { get; } = new();
        public HashSet<string> SmsCodes { get; } = new();
        public HashSet<string> ExternalIds { get; } = new();
        public List<OrderItem> OrderItems { get; } = new();
    }

    public class OrderItem
    {
        public string Id { get; set; }
        public string Sku { get; set; }
        public string Name { get; set; }
        public string Vin { get; set; }
        public int Quantity { get; set; }
    }

    public class ShopState
    {
        public const string SmsAuthType = "ExternalAuth.SMS";
        private static readonly TimeSpan SmsResendDelay = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan SmsValidity = TimeSpan.FromMinutes(10);

        private readonly object _sync = new();
        private readonly List<Customer> _customers = new();
        private readonly Dictionary<string, (string Code, DateTime IssuedAt)> _pendingSms = new();
        private int _nextId = 1000;

        public RegisterCustomerResponse Register(RegisterCustomerRequest request)
        {
            lock (_sync)
            {
                var email = request.Credentials?.Email?.Trim();
                var password = DecodePassword(request.Credentials?.Password);
                var errors = new List<string>();
                if (string.IsNullOrEmpty(email) || !email.Contains('@')) errors.Add("A valid e-mail address is required");
                else if (FindByEmail(email) != null) errors.Add("The e-mail address is already registered");
                if (string.IsNullOrEmpty(password)) errors.Add("A password is required");
                if (!string.IsNullOrEmpty(request.Phone) && _customers.Any(c => c.Phone == request.Phone)) errors.Add("The phone number is already registered");
                if (errors.Any())
                {
                    return new RegisterCustomerResponse { Success = false, Errors = errors };
                }

                var customer = new Customer { Id = (_nextId++).ToString(), Email = email, Phone = request.Phone };
                customer.PasswordHash = Hash(customer, password);
                _customers.Add(customer);
                return new RegisterCustomerResponse
                {
                    Success = true, Status = UserRegistrationType.Success, Errors = new(), CustomerId = customer.Id, Roles = customer.Roles.ToList()
                };
            }
        }

        public CustomerCheckResponse Check(UserCredentials credentials)
        {
            lock (_sync)
            {
                var customer = Authenticate(credentials, out var status);
                return customer == null ? new CustomerCheckResponse { Valid = false, CheckStatus = status } : Accepted(customer);
            }
        }

        public SmsAuthenticationStatus SendSmsCode(string phone)
        {
            lock (_sync)
            {
                if (phone == null || !Regex.IsMatch(phone, @"^\+?[0-9]{6,15}$")) return SmsAuthenticationStatus.InvalidPhoneNumber;
                if (_pendingSms.TryGetValue(phone, out var pending) && DateTime.UtcNow - pending.IssuedAt < SmsResendDelay)
                {
                    return SmsAuthenticationStatus.VerificationPending;
                }

                var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                _pendingSms[phone] = (code, DateTime.UtcNow);
                Console.WriteLine($"[shop] SMS to {phone}: verification code {code}");
                return SmsAuthenticationStatus.VerificationSent;
            }
        }

        /// <summary>
        /// The last code sent to the phone and not yet used (what the console shows).
        /// </summary>
        public string GetSmsCode(string phone)
        {
            lock (_sync)
            {
                return _pendingSms.TryGetValue(phone, out var pending) ? pending.Code : null;
            }
        }

        /// <summary>
        /// A right code signs the phone's customer in; it then stays valid as the credential phone.code.
        /// </summary>
        public CustomerCheckResponse AuthorizeSms(SmsAuthorizationRequest request)
        {
            lock (_sync)
            {
                if (request.PhoneNumber == null || !_pendingSms.TryGetValue(request.PhoneNumber, out var pending)
                    || pending.Code != request.VerificationCode || DateTime.UtcNow - pending.IssuedAt > SmsValidity)
                {
                    return new CustomerCheckResponse { Valid = false, CheckStatus = CustomerLoginResults.WrongPassword };
                }

                _pendingSms.Remove(request.PhoneNumber);
                var customer = _customers.FirstOrDefault(c => c.Phone == request.PhoneNumber);
                if (customer == null)
                {
                    return new CustomerCheckResponse { Valid = false, CheckStatus = CustomerLoginResults.NotRegistered };
                }

                customer.SmsCodes.Add(request.VerificationCode);
                return Accepted(customer);
            }
        }

        /// <summary>
        /// The provider's page: the customer named by login_hint signs in with the scheme and gets linked
        /// to it; the answer goes to the app's callback as query properties.
        /// </summary>
        public string ExternalSignIn(string scheme, string callback, string loginHint)
        {
            var properties = new Dictionary<string, string>();
            lock (_sync)
            {
                var customer = string.IsNullOrEmpty(loginHint) ? null : FindByEmail(loginHint);
                properties["valid"] = (customer != null).ToString();
                if (customer == null)
                {
                    properties["customer_check_status"] = (string.IsNullOrEmpty(loginHint) ? CustomerLoginResults.EmailRequired : CustomerLoginResults.NotRegistered).ToString();
                }
                else
                {
                    var type = "ExternalAuth." + scheme;
                    var id = scheme + "-" + customer.Id;
                    customer.ExternalIds.Add(type + "|" + id);
                    properties["customer_id"] = customer.Id;
                    properties["email"] = customer.Email;
                    properties["external_identifier"] = id;
                    properties["external_auth_type"] = type;
                    properties["customer_roles"] = JsonConvert.SerializeObject(customer.Roles);
                    properties["attributes"] = JsonConvert.SerializeObject(Attributes(customer)).Replace(@"\", "%5C");
                }
            }

            return callback + (callback.Contains('?') ? "&" : "?") +
                   string.Join("&", properties.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
        }

        public RecoverPasswordStatus Recover(string email)
        {
            lock (_sync)
            {
                if (string.IsNullOrEmpty(email) || FindByEmail(email) == null) return RecoverPasswordStatus.EmailNotFound;
                Console.WriteLine($"[shop] password recovery mail to {email}");
                return RecoverPasswordStatus.Ok;
            }
        }

        public RegisterCustomerAttributesResponse RegisterAttributes(RegisterCustomerAttributesRequest request)
        {
            lock (_sync)
            {
                var customer = RequireContext(request.Context);
                request.Attributes?.ForEach(a => customer.Attributes[a.Key] = a.Value);
                return new RegisterCustomerAttributesResponse { Attributes = Attributes(customer) };
            }
        }

        public GetOrderItemsToRedeemResponseV2 OrderItemsToRedeem(GetOrderItemsToRedeemRequestV2 request)
        {
            lock (_sync)
            {
                var customer = RequireContext(request.Context);
                var owner = new OrderItemUserOwnerDto { CustomerId = customer.Id, Email = customer.Email };
                return new GetOrderItemsToRedeemResponseV2
                {
                    Items = customer.OrderItems.Where(i => i.Quantity > 0)
                        .GroupBy(i => (i.Sku, i.Name, i.Vin))
                        .Select(g => new RedeemableOrderItemsDto
                        {
                            VIN = g.Key.Vin, ProductSKU = g.Key.Sku, ProductName = g.Key.Name,
                            OrderItemReferences = g.Select(i => new OrderItemReferenceDto { OrderItemId = i.Id, Quantity = i.Quantity, UserOwner = owner }).ToList()
                        }).ToList()
                };
            }
        }

        /// <summary>
        /// A purchase in the shop: the customer gets an order item of the product (bound to a car when vin is given).
        /// </summary>
        public string AddOrderItem(string email, string sku, string name, int quantity = 1, string vin = null)
        {
            lock (_sync)
            {
                var customer = FindByEmail(email) ?? throw new InvalidOperationException($"No customer {email}");
                var item = new OrderItem { Id = "OI-" + _nextId++, Sku = sku, Name = name, Quantity = quantity, Vin = vin };
                customer.OrderItems.Add(item);
                return item.Id;
            }
        }

        /// <summary>
        /// The shop's admin gives the customer a role.
        /// </summary>
        public void AddRole(string email, string role)
        {
            lock (_sync)
            {
                (FindByEmail(email) ?? throw new InvalidOperationException($"No customer {email}")).Roles.Add(role);
            }
        }

        /// <summary>
        /// Whether the signed-in customer bought the order item.
        /// </summary>
        public bool OwnsOrderItem(UserCredentials credentials, string orderItemId)
        {
            lock (_sync)
            {
                return Authenticate(credentials, out _)?.OrderItems.Any(i => i.Id == orderItemId) == true;
            }
        }

        /// <summary>
        /// Redeems one unit of the customer's order item; returns the refusal text, or null when redeemed.
        /// </summary>
        public string RedeemOrderItem(UserCredentials credentials, string orderItemId, string productId, string vin)
        {
            lock (_sync)
            {
                var customer = Authenticate(credentials, out var status) ?? throw new ReplyException(401, "Unauthorized", status.ToString());
                var item = _customers.SelectMany(c => c.OrderItems).FirstOrDefault(i => i.Id == orderItemId);
                if (item == null) return "Order item does not exists";
                if (!customer.OrderItems.Contains(item) || item.Quantity <= 0 || item.Sku != productId
                    || (!string.IsNullOrEmpty(item.Vin) && item.Vin != vin))
                {
                    return "Order item cannot be redeemed";
                }

                item.Quantity--;
                return null;
            }
        }

        private Customer RequireContext(RequestContextDto context)
        {
            var customer = Authenticate(context?.Credentials, out var status);
            if (customer == null || (context.CustomerId != null && context.CustomerId != customer.Id))
            {
                throw new ReplyException(401, "Unauthorized", customer == null ? status.ToString() : "Customer id does not match");
            }

            return customer;
        }

        private Customer Authenticate(UserCredentials credentials, out CustomerLoginResults status)
        {
            Customer customer;
            if (credentials?.ExternalAuthType == SmsAuthType)
            {
                var id = credentials.ExternalAuthId ?? string.Empty;
                var dot = id.LastIndexOf('.');
                customer = dot < 0 ? null : _customers.FirstOrDefault(c => c.Phone == id[..dot]);
                status = customer == null ? CustomerLoginResults.NotRegistered
                    : customer.SmsCodes.Contains(id[(dot + 1)..]) ? CustomerLoginResults.Successful : CustomerLoginResults.WrongPassword;
            }
            else if (!string.IsNullOrEmpty(credentials?.ExternalAuthType))
            {
                customer = _customers.FirstOrDefault(c => c.ExternalIds.Contains(credentials.ExternalAuthType + "|" + credentials.ExternalAuthId));
                status = customer == null ? CustomerLoginResults.NotRegistered : CustomerLoginResults.Successful;
            }
            else if (string.IsNullOrEmpty(credentials?.Email))
            {
                customer = null;
                status = CustomerLoginResults.EmailRequired;
            }
            else
            {
                customer = FindByEmail(credentials.Email);
                var password = DecodePassword(credentials.Password);
                status = customer == null ? CustomerLoginResults.CustomerNotExist
                    : password != null && Hash(customer, password) == customer.PasswordHash ? CustomerLoginResults.Successful : CustomerLoginResults.WrongPassword;
            }

            return status == CustomerLoginResults.Successful ? customer : null;
        }

        private Customer FindByEmail(string email) =>
            _customers.FirstOrDefault(c => string.Equals(c.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

        private static CustomerCheckResponse Accepted(Customer customer) => new()
        {
            Valid = true, CheckStatus = CustomerLoginResults.Successful, CustomerId = customer.Id,
            Roles = customer.Roles.ToList(), Attributes = Attributes(customer)
        };

        private static List<CustomerAttribute> Attributes(Customer customer) =>
            customer.Attributes.Select(a => new CustomerAttribute { Key = a.Key, Value = a.Value }).ToList();

        /// <summary>
        /// The app sends Base64 of the UTF-8 password; anything else gives null.
        /// </summary>
        private static string DecodePassword(string base64)
        {
            try
            {
                return string.IsNullOrEmpty(base64) ? null : Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string Hash(Customer customer, string password) =>
            Catalogue.Hex(SHA256.HashData(Encoding.UTF8.GetBytes(customer.Id + ":" + password)));
    }
}
