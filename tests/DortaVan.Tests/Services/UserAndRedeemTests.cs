using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BackendServer;
using DortaVan.Cache.Core;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.NetworkPreferences;
using DortaVan.Flasher.Services.Notifications;
using DortaVan.Flasher.Services.Products;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.Purchases.Validator;
using DortaVan.Flasher.Services.User;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Services
{
    public sealed class ServicesFixture : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dortavan-services-" + Guid.NewGuid().ToString("N"));

        public ServicesFixture()
        {
            Host = BackendServerHost.Start(0);
            Preferences.Set(AppContextSettingsExtensions.BackendUrlKey, Host.Url);
            Preferences.Set(AppContextSettingsExtensions.ShopUrlKey, Host.Url);
            Directory.CreateDirectory(_folder);

            var builder = new ContainerBuilder();
            builder.RegisterModule<ServicesModule>();
            builder.RegisterModule<BackendModule>();
            builder.RegisterModule<LogsCloudModule>();
            // This machine has no Android platform services and keeps the cache database per test run.
            builder.RegisterInstance<IAkavacheDatabasePathProvider>(new DatabasePath(Path.Combine(_folder, "cache.db")));
            builder.RegisterInstance<IPlatformNotificationListenerService>(new NoNotifications());
            builder.RegisterInstance<IPlatformNetworkPreferenceService>(new NoNetworkPreference());
            Container = builder.Build();
        }

        public BackendServerHost Host { get; }

        public IContainer Container { get; }

        public void Dispose()
        {
            Container.Dispose();
            Host.Dispose();
        }

        private class DatabasePath : IAkavacheDatabasePathProvider
        {
            private readonly string _path;
            public DatabasePath(string path) => _path = path;
            public string GetDatabasePath() => _path;
        }

        private class NoNotifications : IPlatformNotificationListenerService
        {
            public void Init(NotificationsConfig config) { }
            public void SpecifyDeviceTags(System.Collections.Generic.IReadOnlyList<string> tags) { }
        }

        private class NoNetworkPreference : IPlatformNetworkPreferenceService
        {
            public Task SetNetworkPreferenceForFlashingCommunication(NetworkPreferenceConfiguration configuration) => Task.CompletedTask;
            public Task SetNetworkPreferenceForInternetUse(NetworkPreferenceConfiguration configuration) => Task.CompletedTask;
            public Task OpenWifiSettings() => Task.CompletedTask;
        }
    }

    [Collection("AppSettings")]
    public class UserAndRedeemTests : IClassFixture<ServicesFixture>
    {
        private readonly ServicesFixture _fixture;
        private readonly IUserService _users;

        public UserAndRedeemTests(ServicesFixture fixture)
        {
            _fixture = fixture;
            _users = fixture.Container.Resolve<IUserService>();
        }

        private static string NewEmail() => Guid.NewGuid().ToString("N")[..10] + "@test.example";

        private Task<UserRegistrationType> Register(string email, string phone = null) =>
            _users.Register(new RegisterCustomerRequest
            {
                FirstName = "Test", Phone = phone, Credentials = new UserCredentials { Email = email, Password = "secret" }
            });

        [Fact]
        public async Task RegisterSignInAndWrongPasswordRefused()
        {
            var email = NewEmail();

            Assert.Equal(UserRegistrationType.Success, await Register(email));
            var registered = await _users.GetCurrentUser();
            await _users.SignOut();
            Assert.Null(await _users.GetCurrentUser());
            await _users.SignIn(new UserCredentialsDto { Email = email, Password = "secret" });
            var signedIn = await _users.GetCurrentUser();
            var refused = await Assert.ThrowsAsync<UserAuthenticationException>(() =>
                _users.SignIn(new UserCredentialsDto { Email = email, Password = "wrong" }));

            Assert.Equal(registered.Context.CustomerId, signedIn.Context.CustomerId);
            Assert.Equal(email, signedIn.Context.Credentials.Email);
            Assert.Equal(CustomerLoginResults.WrongPassword, refused.LoginResult);
            Assert.Equal("Wrong password", refused.Message);
            await Assert.ThrowsAsync<UserRegistrationException>(() => Register(email));
        }

        [Fact]
        public async Task SmsCodeSignsIn()
        {
            var phone = "+49151" + Random.Shared.Next(1000000, 9999999);
            await Register(NewEmail(), phone);
            var customerId = (await _users.GetCurrentUser()).Context.CustomerId;
            await _users.SignOut();

            Assert.Equal(SmsAuthenticationStatus.VerificationSent, await _users.AuthenticateBySms(phone));
            var code = _fixture.Host.Shop.GetSmsCode(phone);
            await Assert.ThrowsAsync<UserAuthenticationException>(() =>
                _users.SignInBySmsProvider(phone, code == "000000" ? "111111" : "000000"));
            await _users.SignInBySmsProvider(phone, code);

            var user = await _users.GetCurrentUser();
            Assert.Equal(customerId, user.Context.CustomerId);
            Assert.Equal("ExternalAuth.SMS", user.Context.Credentials.ExternalAuthType);
        }

        [Fact]
        public async Task RedeemRefusedWithoutPurchaseAndDoneWithOne()
        {
            var email = NewEmail();
            await Register(email);
            var car = new Car
            {
                Fingerprint = "FP" + Guid.NewGuid().ToString("N")[..12], VIN = "WBA" + Random.Shared.Next(10000000, 99999999),
                Products = new ProductGroup
                {
                    Name = "B58", Items = new() { new Product { ProductSku = "license.stage1.001", ProductType = MgProductType.STAGE1 } }
                }
            };
            var validator = _fixture.Container.Resolve<IRedeemPurchaseValidator>();
            var allowance = _fixture.Container.Resolve<IFlashCarAllowanceService>();
            var purchases = _fixture.Container.Resolve<IPurchaseService>();

            await validator.PrepareValidation(car.Fingerprint);
            var stage1 = (await allowance.CreateAndSaveFlashAllowanceItems(car)).Single(i => i.Stage == StageType.Stage1);
            var refused = await Assert.ThrowsAsync<CannotRedeemItemException>(() => validator.Validate(car.Fingerprint, car.VIN, stage1));
            Assert.Equal(CannotRedeemItemReason.PurchaseToRedeemDoesntExists, refused.Reason);
            Assert.False(stage1.Redeemable);

            var orderItemId = _fixture.Host.Shop.AddOrderItem(email, "license.stage1.001", "Stage 1");
            await validator.PrepareValidation(car.Fingerprint);
            stage1 = (await allowance.CreateAndSaveFlashAllowanceItems(car)).Single(i => i.Stage == StageType.Stage1);
            await validator.Validate(car.Fingerprint, car.VIN, stage1);
            await _fixture.Container.Resolve<IPurchaseItemService>().RedeemItem(car, stage1);

            var purchase = Assert.Single(await purchases.GetPurchases(car.Fingerprint));
            Assert.Equal("license.stage1.001", purchase.ProductId);
            Assert.Equal(orderItemId, purchase.PurchaseToken);
            Assert.NotNull(purchase.SyncId);
            Assert.Contains(_fixture.Host.State.Locks(car.Fingerprint), l => l.PurchaseToken == orderItemId);
            Assert.True((await allowance.GetFlashAllowanceItems(car)).Single(i => i.Stage == StageType.Stage1).IsBought);
            refused = await Assert.ThrowsAsync<CannotRedeemItemException>(() => validator.Validate(car.Fingerprint, car.VIN, stage1));
            Assert.Equal(CannotRedeemItemReason.PurchaseAlreadyRedeemed, refused.Reason);
        }
    }
}
