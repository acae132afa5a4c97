/*
 * Exception for a failed user authentication that can carry the shop's login result code.
 * LoginResult stays null when no result is given, and ex is passed on as the inner exception.
 */
using DortaVan.Flasher.Client.Shop.Contract;
using System;

namespace DortaVan.Flasher.Services.User
{
    public class UserAuthenticationException : Exception
    {
        public CustomerLoginResults? LoginResult { get; }

        public UserAuthenticationException(string message, CustomerLoginResults? loginResult = null, Exception ex = null) : base(message, ex)
        {
            LoginResult = loginResult;
        }
    }
}
