using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Evvovex.APIClient
{
    /// <summary>
    /// Sends the service's requests with the sign-in token as a Bearer header and the query
    /// dictionary as the URL's query string. A reply that is not a success gives default(T).
    /// </summary>
    public class ProtectedApiCallHelper
    {
        private readonly HttpClient _httpClient;

        public ProtectedApiCallHelper(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public Task<T> GetAsync<T>(string url, Dictionary<string, string> query, string token)
        {
            return SendAsync<T>(HttpMethod.Get, url, query, token, null);
        }

        /// <summary>
        /// The body is a dictionary, or a list of them for the batch calls, sent as JSON.
        /// </summary>
        public Task<T> PostAsync<T>(string url, string token, object body)
        {
            return SendAsync<T>(HttpMethod.Post, url, null, token, JsonBody(body));
        }

        public Task<T> PutAsync<T>(string url, Dictionary<string, string> query, string token, object body)
        {
            return SendAsync<T>(HttpMethod.Put, url, query, token, JsonBody(body));
        }

        public Task<T> DeleteAsync<T>(string url, Dictionary<string, string> query, string token)
        {
            return SendAsync<T>(HttpMethod.Delete, url, query, token, null);
        }

        /// <summary>
        /// Copies the reply's bytes into the caller's stream, which stays open. T is bool: true
        /// once the bytes are written.
        /// </summary>
        public async Task<T> WriteFileToStreamAsync<T>(string url, Dictionary<string, string> query, string token, Stream stream)
        {
            using (HttpResponseMessage response = await _httpClient.SendAsync(Request(HttpMethod.Get, url, query, token, null)))
            {
                if (!response.IsSuccessStatusCode)
                {
                    return default(T);
                }
                await response.Content.CopyToAsync(stream);
                return (T)(object)true;
            }
        }

        /// <summary>
        /// Sends the stream, from its current position, as multipart form data under fileName.
        /// </summary>
        public Task<T> UploadFileAsync<T>(string url, Dictionary<string, string> query, string token, string fileName, Stream stream)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            content.Add(new StreamContent(stream), "file", fileName);
            return SendAsync<T>(HttpMethod.Post, url, query, token, content);
        }

        private static HttpContent JsonBody(object body)
        {
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        private static HttpRequestMessage Request(HttpMethod method, string url, Dictionary<string, string> query, string token, HttpContent content)
        {
            if (query != null && query.Count > 0)
            {
                url += "?" + string.Join("&", query.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            }
            HttpRequestMessage request = new HttpRequestMessage(method, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            request.Content = content;
            return request;
        }

        /// <summary>
        /// A string T gets the reply's text; any other T is read from the reply's JSON.
        /// </summary>
        private async Task<T> SendAsync<T>(HttpMethod method, string url, Dictionary<string, string> query, string token, HttpContent content)
        {
            using (HttpResponseMessage response = await _httpClient.SendAsync(Request(method, url, query, token, content)))
            {
                if (!response.IsSuccessStatusCode)
                {
                    return default(T);
                }
                string text = await response.Content.ReadAsStringAsync();
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)text;
                }
                return JsonConvert.DeserializeObject<T>(text);
            }
        }
    }
}
