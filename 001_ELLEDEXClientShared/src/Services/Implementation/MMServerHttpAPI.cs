/*
 * A typed wrapper over the server's pricing, site, user and version endpoints, using one client
 * created from the shared named API client. Each method sends its request and, only when the
 * status is exactly 200 OK, deserializes the body. Any other status, including other 2xx codes,
 * yields a fixed fallback: an empty collection, false, an Error or Issue result, or a new empty
 * response object. Most methods also catch deserialization failures and return that fallback. No
 * method catches exceptions thrown while sending the request itself.
 */
using ELLEDEX.Client.Shared.Extensions;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Shared.Models.PriceReveal;
using ELLEDEX.Shared.Models.ResponsePayload;
using System.Globalization;
using System.Net;
using System.Net.Http.Json;

namespace ELLEDEX.Client.Shared.Services.Implementation;

public class MMServerHttpAPI : IMMServerAPI, IDisposable
{

    private readonly HttpClient _http;

    private readonly IHttpClientInterceptorService _httpClientInterceptor;

    public MMServerHttpAPI(IHttpClientFactory httpClientFactory, IHttpClientInterceptorService httpClientInterceptor)
    {
        // The client is created once and kept for the life of this service, and Dispose disposes
        // it.
        _http = httpClientFactory.CreateClient(ServiceCollectionExtensions.ApiClientName);
        _httpClientInterceptor = httpClientInterceptor;
    }

    public void Dispose()
    {
        _http.Dispose();
    }

    /// <summary>
    /// The response is passed straight through with no status check, leaving it to the caller.
    /// </summary>
    public async Task<HttpResponseMessage> PostAsync(string uri, HttpContent content)
    {
        return await _http.PostAsync(uri, content);
    }

    public async Task<PriceRevealResponse> GetSitePrices(PriceRevealPayload payload)
    {
        var response = await _http.PostAsJsonAsync("api/Pricing/GetSitePrices", payload);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            var content = await response.Content.ReadFromJsonAsync<PriceRevealResponse>();

            // Unlike the overload that takes ids, this one does not catch deserialization errors,
            // so a malformed body throws to the caller.
            return content ?? new PriceRevealResponse();
        }

        return new PriceRevealResponse();
    }


    public async Task<PriceRevealResponse> GetSitePrices(int fuelId, List<int> siteIds)
    {
        // Builds, from a fuel id and a list of site ids, the same request body that the other
        // overload receives ready-made.
        var payload = new PriceRevealPayload()
        {
            FuelId = fuelId,
            SiteSurveyEntityIds = siteIds
        };

        var response = await _http.PostAsJsonAsync("api/Pricing/GetSitePrices", payload);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var content = await response.Content.ReadFromJsonAsync<PriceRevealResponse>();

                return content;
            }
            catch
            {
                return new PriceRevealResponse();
            }
        }
        else
        {
            return new PriceRevealResponse();
        }
    }


    public async Task<bool> UploadPriceEntry(PriceEntryPayload payload)
    {
        var response = await _http.PostAsJsonAsync("api/Pricing/UploadPriceEntry", payload);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                // The body is expected to be a bare JSON boolean. Anything else lands in the catch
                // and reads as false.
                var result = await response.Content.ReadFromJsonAsync<bool>();

                return result;
            }
            catch
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public async Task<IEnumerable<SiteFuel>> GetSiteFuels(int surveyEntityId)
    {
        // The id is an int, so it can go into the query string without escaping.
        var response = await _http.GetAsync($"api/Site/GetSiteFuels?surveyEntityId={surveyEntityId}");
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var result = await response.Content.ReadFromJsonAsync<IEnumerable<SiteFuel>>();

                return result ?? Enumerable.Empty<SiteFuel>();
            }
            catch
            {
                return Enumerable.Empty<SiteFuel>();
            }
        }
        else
        {
            return Enumerable.Empty<SiteFuel>();
        }
    }

    public async Task<UserResponse> GetUser()
    {
        var response = await _http.GetAsync("api/User/GetUser");
        // Every failure returns a new UserResponse with default values, so callers get an empty
        // user rather than null.
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var user = await response.Content.ReadFromJsonAsync<UserResponse>();

                return user ?? new UserResponse();
            }
            catch
            {
                return new UserResponse();
            }
        }
        else
        {
            return new UserResponse();
        }
    }

    public async Task<UpdateProfileResultEnum> UpdateUserProfile(ProfileAccountEditPayload payload)
    {
        var response = await _http.PostAsJsonAsync("api/User/UpdateProfile", payload);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var payl = await response.Content.ReadFromJsonAsync<UpdateProfileResponse>();

                // A null body yields Error, the same value used for failed statuses and unreadable
                // bodies.
                return payl?.Result ?? UpdateProfileResultEnum.Error;
            }
            catch
            {
                return UpdateProfileResultEnum.Error;
            }
        }
        else
        {
            return UpdateProfileResultEnum.Error;
        }
    }

    public async Task<bool> UpdatePassword(string newPassword, string verificationCode)
    {
        var response = await _http.PostAsJsonAsync("api/User/UpdatePassword", new ChangePasswordPayload()
        {
            Password = newPassword,
            VerificationCode = verificationCode
        });
        // Here any 2xx status counts as success, and the body is not read.
        return response.IsSuccessStatusCode;
    }

    public async Task<bool> SendEmailVerification(string email, CultureInfo culture)
    {
        // A null email is sent as an empty value and a null culture as en-US. This route is in the
        // interceptor's default hidden list, so its failures show no snackbar and are not counted.
        var response = await _http.GetAsync($"api/User/SendEmailVerificationCode?email={Uri.EscapeDataString(email ?? "")}&cultureCode={culture?.Name ?? "en-US"}");
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await response.Content.ReadFromJsonAsync<bool>();
            }
            catch
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public async Task<EmailVerificationResponse> IsEmailVerificationCodeValid(string code)
    {
        var response = await _http.GetAsync($"api/User/ValidateEmailVerificationCode?code={code}");
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                var payl = await response.Content.ReadFromJsonAsync<EmailVerificationResponse>();

                return payl ?? new EmailVerificationResponse(EmailVerificationResultEnum.Issue);
            }
            catch
            {
                return new EmailVerificationResponse(EmailVerificationResultEnum.Issue);
            }
        }
        else
        {
            return new EmailVerificationResponse(EmailVerificationResultEnum.Issue);
        }
    }

    public async Task<bool> DeleteData()
    {
        // The request is posted with no body, and the server must answer with a JSON boolean true
        // to report success.
        var response = await _http.PostAsync("api/User/DeleteData", null);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                return await response.Content.ReadFromJsonAsync<bool>();
            }
            catch
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public async Task<IDictionary<string, SupportedVersion>> GetVersions()
    {
        var response = await _http.GetAsync("api/ElroZaApi/GetVersions");
        if (response.StatusCode == HttpStatusCode.OK)
        {
            try
            {
                // An empty dictionary stands for both no data and failure, so callers cannot tell
                // the two apart.
                var result = await response.Content.ReadFromJsonAsync<IDictionary<string, SupportedVersion>>();

                return result ?? new Dictionary<string, SupportedVersion>();
            }
            catch
            {
                return new Dictionary<string, SupportedVersion>();
            }
        }
        else
        {
            return new Dictionary<string, SupportedVersion>();
        }
    }
}
