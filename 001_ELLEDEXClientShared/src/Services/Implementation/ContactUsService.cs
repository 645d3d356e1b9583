/*
 * Posts a contact message as JSON to the server through the named API client and reports whether
 * the server accepted it.
 */
using ELLEDEX.Client.Shared.Extensions;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using System.Net.Http.Json;

using System.Text.Json.Serialization;

namespace ELLEDEX.Client.Shared.Services.Implementation
{
    public class ContactUsService : IContactUsService
    {
        private IHttpClientFactory _httpClientFactory;
        private IHttpClientInterceptorService _httpClientInterceptorService;

        public ContactUsService(IHttpClientFactory httpClientFactory, IHttpClientInterceptorService httpClientInterceptorService)
        {
            _httpClientFactory = httpClientFactory;
            _httpClientInterceptorService = httpClientInterceptorService;
        }

        public async Task<bool> SendContactUs(ContactUsMsg contactUsMsg)
        {
            // A client is created from the factory on each call. It uses the same API client name
            // that MMServerHttpAPI uses, so both go through one named client configuration.
            var http = _httpClientFactory.CreateClient(ServiceCollectionExtensions.ApiClientName);
            var result = await http.PostAsync("api/ContactUs/SendContactUs", JsonContent.Create(contactUsMsg));
            // Success needs both a success status and a body reading "true" in any case. The body
            // is read by blocking on Result.
            return result.IsSuccessStatusCode && result.Content.ReadAsStringAsync().Result.ToLower().Equals("true");
        }
    }
}
