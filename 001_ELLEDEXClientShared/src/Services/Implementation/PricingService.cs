/*
 * Asks the server for the publicly visible prices of a set of sites for one fuel. The fuel and
 * site ids go into a payload that is POSTed as JSON, and the body is read back only on 200 OK. Any
 * exception or other status yields a new empty response, so a failure looks like a response with
 * no prices.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.PriceReveal;
using System.Net;
using System.Net.Http.Json;

namespace ELLEDEX.Client.Shared.Services.Implementation;

public class PricingService : IPricingService
{
    private HttpClient _http;
    private IHttpClientInterceptorService _httpClientInterceptor;

    public PricingService(HttpClient http, IHttpClientInterceptorService httpClientInterceptor)
    {
        _http = http;
        _httpClientInterceptor = httpClientInterceptor;
    }
    /// <summary>
    /// The site ids are placed in the payload as given. A null or empty list is not checked here
    /// and is sent to the server.
    /// </summary>
    public async Task<PriceRevealPublicResponse> GetPublicSitePrices(int FuelId, List<int> SiteIds)
    {
        var payload = new PriceRevealPayload
        {
            FuelId = FuelId,
            SiteSurveyEntityIds = SiteIds
        };

        HttpResponseMessage? result = null;
        try
        {
            result = await _http.PostAsJsonAsync("api/Pricing/GetPublicSitePrices", payload);
        }
        catch (Exception)
        {
            return new PriceRevealPublicResponse();
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await result.Content.ReadFromJsonAsync<PriceRevealPublicResponse>();
            }
            catch (Exception)
            {
                return new PriceRevealPublicResponse();
            }

        }

        return new PriceRevealPublicResponse();
    }


}
