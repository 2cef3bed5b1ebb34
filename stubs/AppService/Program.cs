// Stand-in for the app maker's web service (the AndroidSimulator server and its development file store), written from the app's calls.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Milanor.Building.AppServiceStandIn
{
    public static class Program
    {
        /// <summary>The base path of ServerType AndroidSimulator (003 Config/Connections.cs) plus "/api".</summary>
        public const string ApiBase = "/Milanor.Building.Web.AppService/api";

        /// <summary>The path of the file store address (Connections.FileStoreUrl).</summary>
        public const string FileStorePath = "/public/filestore.ashx";

        public static async Task Main(string[] args)
        {
            var app = Build(args);
            await app.RunAsync();
        }

        /// <summary>
        /// Settings (command line --Name=value or environment): DataFolder (default ./data),
        /// HttpPort (default 80), HttpsPort (default 443, -1 for none), CertFile (PFX for the file
        /// store host, default /etc/appservice-standin/filestore.pfx, made by setup-host.sh; without
        /// it no https), STANDIN_LOOPBACK (the loopback address it listens on, default 127.0.0.1).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var config = builder.Configuration;
            var root = builder.Environment.ContentRootPath;
            var dataFolder = config["DataFolder"] ?? Path.Combine(root, "data");
            var httpPort = int.Parse(config["HttpPort"] ?? "80");
            var httpsPort = int.Parse(config["HttpsPort"] ?? "443");
            var certFile = config["CertFile"] ?? "/etc/appservice-standin/filestore.pfx";
            var loopback = IPAddress.Parse(config["STANDIN_LOOPBACK"] ?? "127.0.0.1");

            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                kestrel.Limits.MaxRequestBodySize = null;
                kestrel.Listen(loopback, httpPort);
                if (httpsPort >= 0 && File.Exists(certFile))
                {
                    var certificate = X509CertificateLoader.LoadPkcs12FromFile(certFile, null);
                    kestrel.Listen(loopback, httpsPort, listen => listen.UseHttps(certificate));
                }
                else if (httpsPort >= 0)
                {
                    Console.WriteLine($"No certificate at {certFile} (run setup-host.sh): the file store is served over http only.");
                }
            });
            builder.Services.Configure<Microsoft.AspNetCore.Http.Features.FormOptions>(o => o.MultipartBodyLengthLimit = long.MaxValue);

            var app = builder.Build();
            var store = Store.Open(dataFolder);
            var templates = Templates.Load(Path.Combine(AppContext.BaseDirectory, "templates.json"));
            var api = new Api(store, templates);

            // The app builds its feedback address as ApiUrl + "/Feedback/upload", so runs of
            // slashes in a path are read as one.
            app.Use((context, next) =>
            {
                var path = context.Request.Path.Value;
                if (path != null && path.Contains("//"))
                {
                    while (path.Contains("//")) path = path.Replace("//", "/");
                    context.Request.Path = path;
                }
                return next(context);
            });
            app.UseRouting();

            app.MapGet(ApiBase + "/account/login", api.Login);
            app.MapPost(ApiBase + "/account/register", api.Register);
            app.MapPost(ApiBase + "/account/ForgotPassword", api.ForgotPassword);
            app.MapGet(ApiBase + "/account/logout", api.Logout);
            app.MapGet(ApiBase + "/account/CheckLogin", api.CheckLogin);
            app.MapPost(ApiBase + "/sync/UploadErrors", api.UploadErrors);
            app.MapPost(ApiBase + "/reservedId", api.ReservedIds);
            app.MapPost(ApiBase + "/sync/oneway", api.OneWay);
            app.MapPost(ApiBase + "/sync/twoway", api.TwoWay);
            app.MapGet(ApiBase + "/sync/GenerateReports", api.GenerateReports);
            app.MapPost(ApiBase + "/multimedia/upload", api.UploadMultimedium);
            app.MapGet(ApiBase + "/multimedia/download/{reference}", api.DownloadMultimedium);
            app.MapPost(ApiBase + "/Feedback/upload", api.Feedback);
            app.MapPost(ApiBase + "/Recovery/upload", api.Recovery);
            app.MapGet(FileStorePath, api.FileStore);

            // The stand-in's own calls, outside the app's API: the e-mail confirmation link, documents
            // as the maker's web portal puts them, and products, which only a test gives.
            app.MapGet("/standin/confirm", api.Confirm);
            app.MapPost("/standin/documents", api.PutDocument);
            app.MapPost("/standin/products", api.AddProduct);
            app.MapDelete("/standin/products", api.RemoveProduct);

            return app;
        }
    }
}
