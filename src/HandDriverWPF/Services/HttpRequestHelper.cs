using System.Net.Http;
using System.Text;

namespace HandDriverWPF.Services
{
    /// <summary>
    /// Requests to the SteamVR glove driver's local HTTP API.
    /// </summary>
    public static class HttpRequestHelper
    {
        private static readonly HttpClient Http = new();

        /// <summary> Posts a JSON body and returns the answer; throws when the request fails. </summary>
        public static string Post(string url, string json)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json"),
            };
            using var response = Http.Send(request);
            response.EnsureSuccessStatusCode();
            using var reader = new System.IO.StreamReader(response.Content.ReadAsStream());
            return reader.ReadToEnd();
        }
    }
}
