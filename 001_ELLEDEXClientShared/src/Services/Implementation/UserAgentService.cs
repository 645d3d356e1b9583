/*
 * Gets the browser user agent through the JavaScript function getUserAgent and keeps it in the
 * instance; a null result is not kept, so the next call asks again.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using Microsoft.JSInterop;

namespace ELLEDEX.Client.Shared.Services.Implementation;
public class UserAgentService : IUserAgentService
{
    private readonly IJSRuntime _jsRuntime;
    private string? _useragent;

    public UserAgentService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task<string?> GetUserAgent()
    {
        return _useragent ??= await _jsRuntime.InvokeAsync<string>("getUserAgent");
    }
}
