/*
 * Builds each backend request from a URL, method and optional payload, adds the shared bearer
 * Token and an Accept-Language header when they are set, and sends it through the given client.
 * HttpClientInstance and Token are static, so setting Token once changes every later request from
 * every caller. Network failures and timeouts come back as null instead of exceptions, so callers
 * must check for null before reading the response. A 401 response starts the login redirect but is
 * still returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SS.Xamarin.Services;
using Xamarin.Forms;

namespace PELROBEX
{
    /// <summary>
    /// Sends the app's backend requests with the signed-in user's bearer token and language.
    /// </summary>
    public static class HttpClientExtension
    {
        public static HttpClient HttpClientInstance { get; } = new HttpClient();

        public static string Token { get; set; }

        /// <summary>
        /// Sends data as JSON, or as form fields for "application/x-www-form-urlencoded". Returns null when
        /// the server cannot be reached; a 401 answer hands on to the registered INavigationService.
        /// </summary>
        public static async Task<HttpResponseMessage> SendAsyncWithToken(this HttpClient client, string url, HttpMethod method, object data = null, string language = null, string contentType = "application/json")
        {
            var request = new HttpRequestMessage(method, url);
            if (!string.IsNullOrEmpty(Token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            }
            if (!string.IsNullOrEmpty(language))
            {
                request.Headers.TryAddWithoutValidation("Accept-Language", language);
            }
            if (data != null)
            {
                // Form content flattens only the top-level properties, so {Name:"a", N:2} is sent
                // as Name=a&N=2, and a nested object is sent as its JSON text.
                request.Content = contentType == "application/x-www-form-urlencoded"
                    ? new FormUrlEncodedContent(JObject.FromObject(data).Properties().Select(p => new KeyValuePair<string, string>(p.Name, p.Value.ToString())))
                    : (HttpContent)new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, contentType);
            }
            HttpResponseMessage response;
            try
            {
                response = await client.SendAsync(request).ConfigureAwait(false);
            }
            catch (HttpRequestException)
            {
                return null;
            }
            catch (TaskCanceledException)
            {
                // HttpClient also throws TaskCanceledException when a request times out, so a
                // timeout returns null just as an unreachable server does.
                return null;
            }
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                DependencyService.Get<INavigationService>()?.RedirectToLogin();
            }
            return response;
        }
    }
}
