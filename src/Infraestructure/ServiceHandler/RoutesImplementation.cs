/*
 * Fetches one route from the API as a RouteResponse, with a new HttpClient for each call and the
 * stored token as a bearer header.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelbeLor.Domain.ServicesResponse;
using TelbeLor.Helpers;

namespace TelbeLor.Infraestructure.ServiceHandler
{
    /// <summary>
    /// The routes of the API, fetched with the signed-in customer's token.
    /// </summary>
    public static class RoutesImplementation
    {
        public static async Task<RouteResponse> GetRouteById(int routeId)
        {
            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(30);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                var response = await client.GetAsync(Settings.UrlApi + "RouteApi/Route/" + routeId);
                // A non-success status throws HttpRequestException, so callers get an exception,
                // not an empty RouteResponse; a request that runs past 30 seconds is cancelled.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<RouteResponse>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
