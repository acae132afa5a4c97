using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Autofac;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Client.Logs.Contract;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DortaVan.Tests.Flasher.Client
{
    public class RestClientTests
    {
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<BackendModule>();
            builder.RegisterModule<LogsCloudModule>();
            return builder.Build();
        }

        [Fact]
        public async Task BackendCallsRoundTripThroughTheBaseUrlPath()
        {
            using var server = new LoopbackHttpServer(path => path.Contains("history")
                ? (200, "[{\"id\":\"h1\",\"stageType\":\"Stage1\",\"success\":true}]")
                : path.Contains("feedback") ? (200, "{\"Success\":true}") : (200, "RAW"));
            using var container = BuildContainer();
            var client = container.Resolve<IBackendClientFactory>().Create(server.Root + "backend");

            var history = await client.GetFlashHistory("fp 1&2");
            var feedback = await client.SendFeedback(new FeedbackRequest
            {
                Message = "hi",
                Fields = new Dictionary<string, string> { ["vin"] = "WBA1" }
            });
            var backup = await client.GetCodingBackup("fp", false);

            Assert.Equal("h1", Assert.Single(history).Id);
            Assert.True(history[0].Success);
            Assert.True(feedback.Success);
            Assert.Equal("RAW"u8.ToArray(), backup);
            Assert.Equal(("GET", "/backend/app/api/cars/history?fingerprint=fp%201%262"),
                (server.Requests[0].Method, server.Requests[0].PathAndQuery));
            Assert.Equal("POST", server.Requests[1].Method);
            Assert.Equal("/backend/app/api/feedback", server.Requests[1].PathAndQuery);
            Assert.Equal("WBA1", (string)JObject.Parse(server.Requests[1].Body)["Fields"]["vin"]);
            Assert.Equal("/backend/app/api/cars/backup?fingerprint=fp&master=no", server.Requests[2].PathAndQuery);
        }

        [Fact]
        public async Task RejectedCallThrowsWithStatusAndContent()
        {
            const string error = "{\"Type\":\"Validation\",\"ErrorMessage\":\"no VIN\"}";
            using var server = new LoopbackHttpServer(_ => (422, error));
            using var container = BuildContainer();
            var client = container.Resolve<ILogsCloudClientFactory>().Create(server.Root);

            var ex = await Assert.ThrowsAsync<HttpClientHandledException>(() =>
                client.CreateDatalogPack(new CreateDatalogPackRequest { Title = "t" }));

            Assert.Equal(HttpStatusCode.UnprocessableEntity, ex.StatusCode);
            Assert.Equal(error, ex.ErrorContent);
            Assert.Equal("POST /api/datalogs/createpack", server.Requests[0].Method + " " + server.Requests[0].PathAndQuery);
        }

        [Theory]
        [InlineData(200, "{\"mapId\":5,\"data\":\"AQI=\",\"encrypted\":false}", 2)]
        [InlineData(404, "missing", -1)]
        public async Task DownloadGivesTheFileOrNull(int status, string body, int expectedLength)
        {
            using var server = new LoopbackHttpServer(_ => (status, body));
            var client = new BackendClientFactory(new HttpClientFactory()).Create(server.Root);

            var file = await client.DownloadMap("fp", 5);

            Assert.Equal(expectedLength, file?.Data.Length ?? -1);
            Assert.Equal("/app/api/maps/download?fingerprint=fp&mapId=5", server.Requests[0].PathAndQuery);
        }
    }
}
