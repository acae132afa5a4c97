using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;

namespace DortaVan.Flasher.Client.Common
{
    /// <summary>
    /// JSON REST calls relative to Url; a non-success answer throws HttpClientHandledException.
    /// </summary>
    public abstract class RestHttpClientBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        protected RestHttpClientBase(string url, IHttpClientFactory httpClientFactory)
        {
            Url = url;
            HttpClientFactory = httpClientFactory;
        }

        protected string Url { get; }

        protected IHttpClientFactory HttpClientFactory { get; }

        protected async Task<T> PostAsync<T>(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var json = await SendAsync(HttpMethod.Post, path, content, c => c.ReadAsStringAsync());
            return JsonConvert.DeserializeObject<T>(json);
        }

        protected async Task<T> GetAsync<T>(string path, (string, string)[] query)
        {
            var json = await SendAsync(HttpMethod.Get, WithQuery(path, query), null, c => c.ReadAsStringAsync());
            return JsonConvert.DeserializeObject<T>(json);
        }

        protected Task<byte[]> GetBytesAsync(string path, (string, string)[] query)
        {
            return SendAsync(HttpMethod.Get, WithQuery(path, query), null, c => c.ReadAsByteArrayAsync());
        }

        private static string WithQuery(string path, (string, string)[] query)
        {
            if (query == null || query.Length == 0)
            {
                return path;
            }

            return path + "?" + string.Join("&", query.Select(q =>
                Uri.EscapeDataString(q.Item1) + "=" + Uri.EscapeDataString(q.Item2 ?? string.Empty)));
        }

        private async Task<T> SendAsync<T>(HttpMethod method, string path, HttpContent content, Func<HttpContent, Task<T>> read)
        {
            using var client = HttpClientFactory.CreateBackendClient(Url, Timeout);
            using var request = new HttpRequestMessage(method, path) { Content = content };
            using var response = await client.SendAsync(request);
            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadAsStringAsync();
                Logger.Warn("{method} {path} answered {status}", method, path, (int)response.StatusCode);
                throw new HttpClientHandledException($"{method} {path}", response.StatusCode, error);
            }

            return await read(response.Content);
        }
    }
}
