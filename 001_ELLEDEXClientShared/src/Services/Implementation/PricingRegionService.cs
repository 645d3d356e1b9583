/*
 * Wraps the server's pricing and site endpoints in typed calls. Each method sends one request
 * through the injected HttpClient and deserializes the body only when the status is exactly 200
 * OK. A thrown exception while sending or reading, and any other status, gives the caller an empty
 * object, an empty collection or null instead of an exception. So a caller cannot tell a failed
 * request from a genuinely empty answer. The methods share no state besides the HttpClient and can
 * be called in any order.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceBand;
using System.Net;
using System.Net.Http.Json;

namespace ELLEDEX.Client.Shared.Services.Implementation;
public class PricingRegionService : IPricingRegionService
{
    /// <summary>
    /// The relative "api/..." paths below only resolve if this client has a BaseAddress set.
    /// </summary>
    private HttpClient _http;
    private IHttpClientInterceptorService _httpClientInterceptorService;
    public PricingRegionService(HttpClient http, IHttpClientInterceptorService httpClientInterceptorService)
    {
        _http = http;
        _httpClientInterceptorService = httpClientInterceptorService;
    }

    /// <summary>
    /// POSTs the list of region ids as a JSON array body, for example [4, 9] for two regions.
    /// </summary>
    public async Task<List<PricingRegion>> GetPricingRegions(List<int> loadPricingRegionIds)
    {
        var content = JsonContent.Create(loadPricingRegionIds);

        HttpResponseMessage? result = null;
        try
        {
            result = await _http.PostAsync("api/Pricing/GetPricingRegions", content);
        }
        catch (Exception)
        {
            // Transport failures, such as HttpRequestException or a timeout surfacing as
            // TaskCanceledException, end here and look the same as an empty result.
            return new List<PricingRegion>();
        }

        // Only 200 counts as success, so 204 or any other 2xx status also falls through to the
        // empty list.
        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                // A body of JSON null comes back as null here, not as an empty list.
                return await result.Content.ReadFromJsonAsync<List<PricingRegion>>();
            }
            catch (Exception)
            {
                return new List<PricingRegion>();
            }

        }

        return new List<PricingRegion>();
    }

    /// <summary>
    /// A region or fuel id of 0 returns an empty response at once, and no request is sent.
    /// </summary>
    public async Task<PricingMapPriceBandResponse> GetPricingMapPriceBands(int regionId, int fuelId, DateTime lastTimestamp)
    {
        if (regionId == 0 || fuelId == 0)
        {
            return new PricingMapPriceBandResponse();
        }

        HttpResponseMessage? result = null;
        try
        {
            // The "O" round-trip format keeps the full precision and the Kind marker of the
            // timestamp, for example 2024-01-02T03:04:05.0000000Z for a UTC value. It is escaped,
            // so the + of a local offset is not read as a space.
            result = await _http.GetAsync($"api/Pricing/GetPricingMapPriceBands?regionId={regionId}&fuelId={fuelId}&lastTimestamp={Uri.EscapeDataString(lastTimestamp.ToString("O"))}");
        }
        catch (Exception)
        {
            return new PricingMapPriceBandResponse();
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await result.Content.ReadFromJsonAsync<PricingMapPriceBandResponse>();
            }
            catch (Exception)
            {
                return new PricingMapPriceBandResponse();
            }

        }

        return new PricingMapPriceBandResponse();
    }

    /// <summary>
    /// Skips the request when the fuel id is 0, the list is null, or every id in it is 0.
    /// </summary>
    public async Task<List<PricingMapPriceBandResponse>> GetPricingMapPriceBands(List<int> regionIds, int fuelId)
    {
        if (fuelId == 0 || regionIds == null || !regionIds.Any(r => r != 0))
        {
            return new List<PricingMapPriceBandResponse>();
        }

        HttpResponseMessage? result = null;
        // Repeats the key once per id, so [3, 0, 7] becomes "ids=3&ids=0&ids=7". Zero ids are
        // still sent once at least one id is non-zero.
        var queryparams = string.Join("&", regionIds.Select(r => "ids=" + r));
        try
        {
            result = await _http.GetAsync($"api/Pricing/GetPricingMapPriceBandsForRegions?{queryparams}&fuelId={fuelId}");
        }
        catch (Exception)
        {
            return new List<PricingMapPriceBandResponse>();
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await result.Content.ReadFromJsonAsync<List<PricingMapPriceBandResponse>>();
            }
            catch (Exception)
            {
                return new List<PricingMapPriceBandResponse>();
            }

        }

        return new List<PricingMapPriceBandResponse>();
    }

    /// <summary>
    /// Returns a freshly constructed payload on any failure, so callers see default property values
    /// rather than null.
    /// </summary>
    public async Task<PricingMapConfigPayload> GetPricingMapConfig(int countryId, DateTime? lastUpdatedDate)
    {
        HttpResponseMessage? result = null;
        try
        {
            result = await _http.GetAsync($"api/Pricing/GetPricingMapConfig?countryId={countryId}&lastUpdatedDate=1900-01-01");
        }
        catch (Exception)
        {
            return new PricingMapConfigPayload();
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await result.Content.ReadFromJsonAsync<PricingMapConfigPayload>();
            }
            catch (Exception)
            {
                return new PricingMapConfigPayload();
            }

        }

        return new PricingMapConfigPayload();
    }

    /// <summary>
    /// Looks up the city id mapped to a region. Returns null on failure, on a non-200 status or
    /// when no mapping comes back.
    /// </summary>
    public async Task<int?> GetCityMappedToRegion(int regionId)
    {
        HttpResponseMessage? result = null;
        try
        {
            result = await _http.GetAsync($"api/Pricing/GetPricingBandRegionCityMap?regionId={regionId}");
        }
        catch (Exception)
        {
            return null;
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var priceBandRegionCity = await result.Content.ReadFromJsonAsync<PriceBandRegionCity>();
                // The null-conditional covers a JSON null body, which would otherwise throw when
                // the city id is read.
                return priceBandRegionCity?.GeoRegionCityId;
            }
            catch (Exception)
            {
                return null;
            }

        }

        return null;
    }

    /// <summary>
    /// The body is read as a nullable int, so a JSON null body yields null, just like a failed call
    /// does.
    /// </summary>
    public async Task<int?> GetSiteCityId(int siteId)
    {
        HttpResponseMessage? result = null;
        try
        {
            result = await _http.GetAsync($"api/Site/GetSiteCityId?siteId={siteId}");
        }
        catch (Exception)
        {
            return null;
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await result.Content.ReadFromJsonAsync<int?>();
            }
            catch (Exception)
            {
                return null;
            }

        }

        return null;
    }

    /// <summary>
    /// Returns brands keyed by an int id. Every path, including a successful call with a null body,
    /// ends in a dictionary rather than null.
    /// </summary>
    public async Task<Dictionary<int, Brand>> GetSiteBrands()
    {
        HttpResponseMessage? result = null;
        try
        {
            result = await _http.GetAsync("api/Site/GetBrands");
        }
        catch (Exception)
        {
            return new Dictionary<int, Brand>();
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                // The ?? turns a JSON null body into an empty dictionary.
                return await result.Content.ReadFromJsonAsync<Dictionary<int, Brand>>() ?? new Dictionary<int, Brand>();
            }
            catch (Exception)
            {
                return new Dictionary<int, Brand>();
            }

        }

        return new Dictionary<int, Brand>();
    }

    /// <summary>
    /// The fuel id alone is serialized as the JSON body, so fuel 5 is posted as the bare number 5.
    /// </summary>
    public async Task<PricingRegionGlobalBandsResponse> GetPricingRegionGlobalBands(int fuelId)
    {
        var content = JsonContent.Create(fuelId);

        HttpResponseMessage? result = null;
        try
        {
            result = await _http.PostAsync("api/Pricing/GetPricingRegionGlobalBands", content);
        }
        catch (Exception)
        {
            return new PricingRegionGlobalBandsResponse();
        }

        if (result.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await result.Content.ReadFromJsonAsync<PricingRegionGlobalBandsResponse>();
            }
            catch (Exception)
            {
                return new PricingRegionGlobalBandsResponse();
            }

        }

        return new PricingRegionGlobalBandsResponse();
    }

}
