// Stands in for the vendor's servers on 127.0.0.1: backend REST API (DortaVan.Flasher.Client.Backend's routes), shop (ShopClient's
// routes), logs cloud (DortaVan.Flasher.Client.Logs' route). Tests start it in-process; Program starts it from the command line.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Logs.Contract;
using DortaVan.Flasher.Client.Shop.Contract;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace BackendServer
{
    public sealed class BackendServerHost : IDisposable
    {
        private readonly WebApplication _app;

        private BackendServerHost(WebApplication app, BackendState state)
        {
            _app = app;
            State = state;
            Url = app.Urls.First().TrimEnd('/') + "/";
        }

        /// <summary>
        /// Base address of all three services, e.g. http://127.0.0.1:5000/.
        /// </summary>
        public string Url { get; }

        public BackendState State { get; }

        public ShopState Shop => State.Shop;

        /// <summary>
        /// Port 0 takes a free port; dataFolder defaults to the backend-data folder beside the assembly.
        /// </summary>
        public static BackendServerHost Start(int port, string dataFolder = null)
        {
            var state = new BackendState(Catalogue.Load(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "backend-data")), new ShopState());
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            MapRoutes(app, state);
            app.Start();
            return new BackendServerHost(app, state);
        }

        public void WaitForShutdown() => _app.WaitForShutdown();

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
        }

        private static void MapRoutes(WebApplication app, BackendState state)
        {
            var shop = state.Shop;
            Post<CarInfoRequest>(app, "app/api/cars/info/v2", state.CarInfo);
            Get(app, "app/api/cars/{fingerprint}/maps", c => state.CarMaps(Route(c, "fingerprint")));
            Post<AppendFlashHistoryRequest>(app, "app/api/cars/history/append", state.AppendHistory);
            Get(app, "app/api/cars/history", c => state.History(Query(c, "fingerprint")));
            Post<GetSpecificFlashHistoryRequest>(app, "app/api/cars/history/specific", r => state.History(r.Ids));
            Post<SaveCodingBackupRequest>(app, "app/api/cars/backup", state.SaveBackup);
            Get(app, "app/api/cars/backup", c => state.Backup(Query(c, "fingerprint"), Query(c, "master") != "no"));
            Post<SaveCarPictureRequest>(app, "app/api/cars/picture", state.SavePicture);
            Get(app, "app/api/cars/picture", c => state.Picture(Query(c, "fingerprint")));
            Post<FeedbackRequest>(app, "app/api/feedback", state.SendFeedback);
            Post<CreatePurchaseLockDto>(app, "app/api/purchases/locks/save", state.SaveLock);
            Post<RestoreCarPurchaseLocksDto>(app, "app/api/purchases/locks/restoreall", r => state.Locks(r.Fingerprint));
            Post<RedeemPurchaseDto>(app, "app/api/purchases/locks/redeem", state.Redeem);
            Get(app, "app/api/{kind}/download", c => state.Download(Route(c, "kind"), Query(c, "fingerprint"),
                int.TryParse(Query(c, "mapId"), out var id) ? id : -1));

            Post<CustomerCheckRequest>(app, "api/shop/customers/check", r => shop.Check(r.Credentials));
            Post<SmsAuthorizationRequest>(app, "api/shop/customers/sms/authenticate",
                r => new SmsAuthenticationResponse { Status = shop.SendSmsCode(r.PhoneNumber) });
            Post<SmsAuthorizationRequest>(app, "api/shop/customers/sms/authorize", shop.AuthorizeSms);
            Post<RegisterCustomerRequest>(app, "api/shop/customers/register", shop.Register);
            Post<RecoverPasswordRequest>(app, "api/shop/customers/recover", r => new RecoverPasswordResponse { Status = shop.Recover(r.Email) });
            Post<RegisterCustomerAttributesRequest>(app, "api/shop/customers/attributes", shop.RegisterAttributes);
            Post<GetOrderItemsToRedeemRequestV2>(app, "api/shop/orderitems/toredeem", shop.OrderItemsToRedeem);
            app.MapGet("api/shop/externalauth/{scheme}", c =>
            {
                c.Response.Redirect(shop.ExternalSignIn(Route(c, "scheme"), Query(c, "callback") ?? string.Empty, Query(c, "login_hint")));
                return Task.CompletedTask;
            });

            Post<CreateDatalogPackRequest>(app, "api/datalogs/createpack", state.CreateDatalogPack);
            SpoolstreetRoutes.Map(app);
        }

        private static void Post<T>(IEndpointRouteBuilder app, string pattern, Func<T, object> handle) =>
            app.MapPost(pattern, async c =>
            {
                using var reader = new StreamReader(c.Request.Body);
                var json = await reader.ReadToEndAsync();
                await Reply(c, () => handle(JsonConvert.DeserializeObject<T>(json)
                                            ?? throw new ReplyException(400, "ValidationError", "A request body is required")));
            });

        private static void Get(IEndpointRouteBuilder app, string pattern, Func<HttpContext, object> handle) =>
            app.MapGet(pattern, c => Reply(c, () => handle(c)));

        private static async Task Reply(HttpContext context, Func<object> handle)
        {
            object body;
            try
            {
                body = handle();
            }
            catch (ReplyException ex)
            {
                context.Response.StatusCode = ex.Status;
                body = new ErrorResponse { Type = ex.Type, ErrorMessage = ex.Message };
            }
            catch (JsonException ex)
            {
                context.Response.StatusCode = 400;
                body = new ErrorResponse { Type = "ValidationError", ErrorMessage = ex.Message };
            }

            if (body is byte[] bytes)
            {
                context.Response.ContentType = "application/octet-stream";
                await context.Response.Body.WriteAsync(bytes);
                return;
            }

            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(JsonConvert.SerializeObject(body));
        }

        private static string Route(HttpContext context, string name) => context.Request.RouteValues[name]?.ToString();

        private static string Query(HttpContext context, string name) =>
            context.Request.Query.TryGetValue(name, out var value) ? value.ToString() : null;
    }
}
