using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Evvovex.APIClient;
using Evvovex.Example;
using Evvovex.Data;
using Microsoft.AspNetCore.Builder;

namespace Evvovex.Tests
{
    /// <summary>
    /// Starts the service stand-in once, on a free loopback port, and points the client at it
    /// before EvvovexAPIAccess is first used.
    /// </summary>
    public static class StandIn
    {
        private static WebApplication _app;

        public static void Start()
        {
            lock (typeof(StandIn))
            {
                if (_app != null)
                {
                    return;
                }
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                string url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
                listener.Stop();
                _app = BackEnd.Service.Build(new[] { "--urls", url, "--Logging:LogLevel:Default=Warning" });
                _app.StartAsync().GetAwaiter().GetResult();
                Environment.SetEnvironmentVariable("EVVOVEX_API_URL", url + "/api/v0.3/");
            }
        }

        /// <summary>
        /// Starts the stand-in and signs in with a store of the test's own.
        /// </summary>
        public static void SignIn()
        {
            Start();
            _ = new EvvovexAPIAccess(new ConsoleDialogue(), new FileSecureStore(Directory.CreateTempSubdirectory("evvovex").FullName));
            TokenHelper.LoginByEmailPassword("ann@site.test", "secret", true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Creates a site under a new name and answers its id, found in the list of all sites.
        /// </summary>
        public static string NewSite()
        {
            string name = Guid.NewGuid().ToString();
            EvvovexAPIAccess.CreateSite(new SiteCreate(new Site { siteName = name, siteDescription = "Test site" }) { createdBy = "Ann Lee" }).GetAwaiter().GetResult();
            return EvvovexAPIAccess.GetAllSites().GetAwaiter().GetResult().Find(s => s.siteName == name).id.ToString();
        }
    }
}
