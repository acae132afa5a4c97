using System;
using System.Net;

namespace DortaVan.Flasher.Client.Common
{
    /// <summary>
    /// Thrown by RestHttpClientBase when a service answers with a non-success status.
    /// </summary>
    public class HttpClientHandledException : Exception
    {
        public HttpClientHandledException(string request, HttpStatusCode statusCode, string errorContent)
            : base($"{request} failed with {(int)statusCode} {statusCode}: {errorContent}")
        {
            StatusCode = statusCode;
            ErrorContent = errorContent;
        }

        public HttpStatusCode StatusCode { get; }

        public string ErrorContent { get; }
    }
}
