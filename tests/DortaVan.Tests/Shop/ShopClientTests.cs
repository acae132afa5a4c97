using System;
using System.Text;
using System.Threading.Tasks;
using BackendServer;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Shop;
using DortaVan.Flasher.Client.Shop.Contract;
using Xunit;

namespace DortaVan.Tests.Shop
{
    public sealed class BackendServerFixture : IDisposable
    {
        public BackendServerHost Host { get; } = BackendServerHost.Start(0);

        public void Dispose() => Host.Dispose();
    }

    public class ShopClientTests : IClassFixture<BackendServerFixture>
    {
        private readonly BackendServerHost _host;
        private readonly ShopClient _shop;

        public ShopClientTests(BackendServerFixture fixture)
        {
            _host = fixture.Host;
            _shop = new ShopClient(new HttpClientFactory(), _host.Url);
        }

        private static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        private async Task<RegisterCustomerResponse> Register(string email, string phone = null) =>
            await _shop.Register(new RegisterCustomerRequest
            {
                FirstName = "Test", Phone = phone, Credentials = new UserCredentials { Email = email, Password = Base64("secret") }
            });

        private static RequestContextDto Context(string email, string customerId) => new()
        {
            CustomerId = customerId, Credentials = new UserCredentials { Email = email, Password = Base64("secret") }
        };

        [Fact]
        public async Task RegisteredCustomerSignsInWithPassword()
        {
            var registered = await Register("signin@test.example");

            var check = await _shop.CheckUserCredentials(new CustomerCheckRequest
            {
                Credentials = new UserCredentials { Email = "signin@test.example", Password = Base64("secret") }
            });

            Assert.True(registered.Success);
            Assert.Equal(UserRegistrationType.Success, registered.Status);
            Assert.True(check.Valid);
            Assert.Equal(registered.CustomerId, check.CustomerId);
            Assert.False((await Register("signin@test.example")).Success);
        }

        [Theory]
        [InlineData("wrong@test.example", "other", CustomerLoginResults.WrongPassword)]
        [InlineData("nobody@test.example", "secret", CustomerLoginResults.CustomerNotExist)]
        public async Task WrongCredentialsAreRefused(string email, string password, CustomerLoginResults expected)
        {
            await Register("wrong@test.example");

            var check = await _shop.CheckUserCredentials(new CustomerCheckRequest
            {
                Credentials = new UserCredentials { Email = email, Password = Base64(password) }
            });

            Assert.False(check.Valid);
            Assert.Equal(expected, check.CheckStatus);
            Assert.Null(check.CustomerId);
        }

        [Fact]
        public async Task SmsCodeSignsInAndStaysValidAsCredential()
        {
            const string phone = "+4915100000001";
            var registered = await Register("sms@test.example", phone);

            Assert.Equal(SmsAuthenticationStatus.VerificationSent, (await _shop.AuthenticateCustomerBySmsAuth(phone)).Status);
            var code = _host.Shop.GetSmsCode(phone);
            var wrong = await _shop.AuthorizeCustomerBySmsAuth(new SmsAuthorizationRequest { PhoneNumber = phone, VerificationCode = code == "000000" ? "111111" : "000000" });
            var right = await _shop.AuthorizeCustomerBySmsAuth(new SmsAuthorizationRequest { PhoneNumber = phone, VerificationCode = code });
            var again = await _shop.CheckUserCredentials(new CustomerCheckRequest
            {
                Credentials = new UserCredentials { ExternalAuthType = "ExternalAuth.SMS", ExternalAuthId = phone + "." + code }
            });

            Assert.False(wrong.Valid);
            Assert.True(right.Valid);
            Assert.Equal(registered.CustomerId, right.CustomerId);
            Assert.True(again.Valid);
            Assert.Equal(SmsAuthenticationStatus.InvalidPhoneNumber, (await _shop.AuthenticateCustomerBySmsAuth("12ab")).Status);
        }

        [Fact]
        public async Task OrderItemsAppearOnlyAfterAPurchase()
        {
            var customer = await Register("buyer@test.example");
            var request = new GetOrderItemsToRedeemRequestV2 { Context = Context("buyer@test.example", customer.CustomerId) };

            var before = await _shop.GetOrderItemsToRedeem(request);
            var orderItemId = _host.Shop.AddOrderItem("buyer@test.example", "license.stage1.001", "Stage 1", 2);
            var after = await _shop.GetOrderItemsToRedeem(request);

            Assert.Empty(before.Items);
            var item = Assert.Single(after.Items);
            Assert.Equal("license.stage1.001", item.ProductSKU);
            var reference = Assert.Single(item.OrderItemReferences);
            Assert.Equal(orderItemId, reference.OrderItemId);
            Assert.Equal(2, reference.Quantity);
            Assert.Equal(customer.CustomerId, reference.UserOwner.CustomerId);
        }
    }
}
