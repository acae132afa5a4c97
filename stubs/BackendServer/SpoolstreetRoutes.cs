// Stands in for Spoolstreet's log upload API (the route DortaVan.Flasher.Services' SpoolstreetClient calls) and its graph links.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace BackendServer
{
    internal static class SpoolstreetRoutes
    {
        /// <summary>
        /// POST api/v1/logs takes multipart part "file" and header X-API-Key and keeps the file;
        /// GET graphs/{id} shows it again.
        /// </summary>
        public static void Map(WebApplication app)
        {
            var uploads = new List<byte[]>();
            app.MapPost("api/v1/logs", async c =>
            {
                if (string.IsNullOrEmpty(c.Request.Headers["X-API-Key"]))
                {
                    await Reply(c, 401, new { success = false, error = "An API key is required" });
                    return;
                }

                var file = c.Request.HasFormContentType ? (await c.Request.ReadFormAsync()).Files["file"] : null;
                if (file == null || file.Length == 0)
                {
                    await Reply(c, 400, new { success = false, error = "A non-empty file is required" });
                    return;
                }

                using var content = new MemoryStream();
                await file.CopyToAsync(content);
                int id;
                lock (uploads)
                {
                    uploads.Add(content.ToArray());
                    id = uploads.Count;
                }

                await Reply(c, 200, new { success = true, graph = new { viewUrl = $"{c.Request.Scheme}://{c.Request.Host}/graphs/{id}" } });
            });
            app.MapGet("graphs/{id:int}", c =>
            {
                var id = int.Parse(c.Request.RouteValues["id"].ToString());
                byte[] content;
                lock (uploads)
                {
                    content = id >= 1 && id <= uploads.Count ? uploads[id - 1] : null;
                }

                if (content == null)
                {
                    c.Response.StatusCode = 404;
                    return Task.CompletedTask;
                }

                c.Response.ContentType = "text/csv";
                return c.Response.Body.WriteAsync(content).AsTask();
            });
        }

        private static Task Reply(HttpContext context, int status, object body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(body));
        }
    }
}
