// Stands in for Xamarin.Essentials' WebAuthenticator: where a phone opens the sign-in page in a browser, this machine
// asks the page itself and reads the properties from the redirect to the app's callback address.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class WebAuthenticator
    {
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            using var response = await client.GetAsync(url);
            var location = response.Headers.Location;
            if (location == null || !location.ToString().StartsWith(callbackUrl.ToString(), StringComparison.OrdinalIgnoreCase))
                throw new TaskCanceledException("The sign-in page did not return to the app.");
            return new WebAuthenticatorResult(location);
        }
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(Uri callbackUrl)
        {
            foreach (var part in (callbackUrl.Query + "&" + callbackUrl.Fragment.TrimStart('#')).TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = part.Split('=', 2);
                Properties[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : string.Empty;
            }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string IdToken => Properties.TryGetValue("id_token", out var token) ? token : null;
    }
}
