/*
 * Checks the outcome of the web authenticator, Apple sign-in and shop customer check, and throws
 * when a sign-in must not go on. A missing result gives an InvalidOperationException. A rejected
 * one gives a UserAuthenticationException whose message is looked up through TranslateHelper under
 * a key of the form CheckCredentials_<status>.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs.Infrastructure;
using DortaVan.Flasher.Client.Shop.Contract;
using Xamarin.Essentials;
using DortaVan.Localization;

namespace DortaVan.Flasher.Services.User
{
    public static class UserAuthValidationExtensions
    {
        public static void ValidateWebAuthenticatorResult(this WebAuthenticatorResult result)
        {
            if (result == null)
            {
                throw new InvalidOperationException("Cannot validate authentication result");
            }

            // The flag arrives as text and only the exact string "True" passes, as bool.ToString()
            // writes it. A missing "valid" or "customer_check_status" key makes the dictionary
            // indexer throw KeyNotFoundException instead.
            if (result.Properties["valid"] != "True")
            {
                var checkStatus = result.Properties["customer_check_status"];
                throw new UserAuthenticationException(TranslateHelper.GetString($"CheckCredentials_{checkStatus}"), null, null);
            }
        }

        public static void ValidateAppleSignInWebAuthenticatorResult(this WebAuthenticatorResult result, Dictionary<string,string> claims)
        {
            if (result == null || result.Properties == null || string.IsNullOrEmpty(result.IdToken))
            {
                throw new InvalidOperationException("Cannot validate account via apple sign in");
            }

            // One email is enough, taken from either the returned properties or the token claims;
            // the exception is raised only when both are empty.
            if (string.IsNullOrEmpty(result.Properties["email"]) && string.IsNullOrEmpty(claims["email"]))
            {
                throw new UserAuthenticationException(GetResourceString(CustomerLoginResults.NoEmailFoundForAppleSignInUserAccount.ToString()), null, null);
            }
        }

        public static void ValidatedCustomerCheckResponse(this CustomerCheckResponse result)
        {
            if (result == null)
            {
                throw new InvalidOperationException("Cannot validate user credentials");
            }

            if (!result.Valid)
            {
                // The enum name completes the resource key, and the status itself also goes into
                // the exception for callers.
                throw new UserAuthenticationException(GetResourceString(result.CheckStatus.ToString()), result.CheckStatus, null);
            }
        }

        private static string GetResourceString(string checkStatus)
        {
            return TranslateHelper.GetString($"CheckCredentials_{checkStatus}");
        }
    }
}
