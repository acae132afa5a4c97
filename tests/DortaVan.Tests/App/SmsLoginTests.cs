using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using DortaVan.ViewModels;
using Xunit;

namespace DortaVan.Tests.App
{
    public class SmsLoginTests
    {
        /// <summary>Answers every call of T through one handler; unhandled Task members complete at once.</summary>
        public class Fake<T> : DispatchProxy
        {
            public List<string> Calls { get; } = new();
            public Func<string, object[], object> Handler { get; set; } = (_, _) => null;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name);
                return Handler(method.Name, args) ?? (method.ReturnType == typeof(Task<bool>) ? Task.FromResult(true)
                    : typeof(Task).IsAssignableFrom(method.ReturnType) ? Task.CompletedTask : null);
            }

            public static (T Proxy, Fake<T> Fake) Create()
            {
                var proxy = DispatchProxy.Create<T, Fake<T>>();
                return (proxy, (Fake<T>)(object)proxy);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task First_tap_sends_the_code_second_signs_in_with_it(bool codeAccepted)
        {
            var (users, userFake) = Fake<IUserService>.Create();
            userFake.Handler = (name, args) => name switch
            {
                nameof(IUserService.AuthenticateBySms) => Task.FromResult(SmsAuthenticationStatus.VerificationSent),
                nameof(IUserService.SignInBySmsProvider) when !codeAccepted =>
                    Task.FromException(new UserAuthenticationException("wrong", CustomerLoginResults.WrongPassword)),
                _ => null
            };
            var (navigation, navigationFake) = Fake<INavigationService>.Create();
            var vm = new SmsLoginPageViewModel(users, navigation, Fake<IConnectivityStatusAccessor>.Create().Proxy, Fake<IUserDialogs>.Create().Proxy);
            await vm.OnNavigatedToAsync(PageType.Login, new LoginPageNavigationArgs { NextPage = PageType.MyCars });
            vm.PhoneNumber = "+491701234567";
            vm.IsPhoneNumberValid = true;

            vm.LoginCommand.Execute(null);
            Assert.True(vm.VerificationCodeVisible);
            Assert.DoesNotContain(nameof(IUserService.SignInBySmsProvider), userFake.Calls);

            vm.VerificationCode = "123456";
            vm.LoginCommand.Execute(null);
            Assert.Contains(nameof(IUserService.SignInBySmsProvider), userFake.Calls);
            Assert.Equal(codeAccepted, navigationFake.Calls.Contains(nameof(INavigationService.NavigateAsync)));
            Assert.Equal(codeAccepted ? null : AppResources.Login_InvalidVerificationCode, vm.Message);
            Assert.False(vm.IsBusy);
        }
    }
}
