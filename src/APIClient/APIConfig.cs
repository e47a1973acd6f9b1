/*
 * Holds fixed base URLs as compile-time constants: a Microsoft Graph root plus dev, production and
 * local endpoints for the v0.3 API.
 */
namespace Evvovex.APIClient
{
    public class APIConfig
    {
        public const string MicrosoftGraphBaseEndpoint = "https://graph.microsoft.com";
        public const string DevEnvironmentEndpoint = "https://services-dev.example/api/v0.3/";
        public const string ProdEnvironmentEndpoint = "https://services.example/api/v0.3/";
        public const string LocalEndpoint = "http://localhost:7071/api/v0.3/";
    }
}
