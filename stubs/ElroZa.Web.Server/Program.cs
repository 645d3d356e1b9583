// Working replacement for the ElroZa web server, which is not part of this project and can't be
// had: a minimal API serving the routes the client calls, with the client's request and response
// shapes, every answer computed from the state in memory (ServerState) that data.json starts.
// The caller is known by the bearer token the sign-in stand-in issues.
using ElroZa.Web.Server;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Shared.Models.PriceReveal;
using ELLEDEX.Shared.Models.ResponsePayload;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(_ => ServerState.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
var app = builder.Build();
var state = app.Services.GetRequiredService<ServerState>();

DataUser? Caller(HttpContext context)
{
    // Each page of the app that is open adds its header, so the first one counts.
    var header = context.Request.Headers.Authorization.FirstOrDefault()?.Split(',')[0].Trim() ?? "";
    return header.StartsWith("Bearer ") ? state.UserByToken(header["Bearer ".Length..]) : null;
}

// Runs the handler for the signed-in caller, or answers 401.
RequestDelegate ForUser(Func<HttpContext, DataUser, Task<IResult>> handler) => async context =>
{
    var user = Caller(context);
    await (user == null ? Results.Unauthorized() : await handler(context, user)).ExecuteAsync(context);
};

var api = app.MapGroup("api");

api.MapGet("ElroZaApi/GetForecastChart", (int isFuelId, int cityId) =>
    state.Forecast(isFuelId, cityId) is { } forecast ? Results.Ok(forecast) : Results.NotFound());
api.MapGet("ElroZaApi/GetDailyAvgGraphData", () => state.DailyAverageGraph());
api.MapGet("ElroZaApi/GetRegionalCityAvgData", () => state.RegionalAverages());
api.MapGet("ElroZaApi/GetVersions", () => state.Data.Versions.ToDictionary(
    v => v.Key, v => new SupportedVersion { IsSupported = v.Value.IsSupported, UpdateMessage = v.Value.UpdateMessage }));

api.MapPost("Pricing/GetSitePrices", ForUser(async (context, user) =>
    Results.Ok(state.Reveal(user, (await context.Request.ReadFromJsonAsync<PriceRevealPayload>())!))));
api.MapPost("Pricing/GetPublicSitePrices", (PriceRevealPayload payload) => state.PublicPrices(payload.FuelId, payload.SiteSurveyEntityIds));

// The JSON form answers whether every price was taken; the form with photos (a "Payload" part and
// "files") answers per fuel.
api.MapPost("Pricing/UploadPriceEntry", ForUser(async (context, user) =>
{
    if (!context.Request.HasFormContentType)
    {
        var payload = await context.Request.ReadFromJsonAsync<PriceEntryPayload>();
        return Results.Ok(payload != null && state.AddPrices(user, payload).All(r => r.IsSucces));
    }

    var form = await context.Request.ReadFormAsync();
    var entry = JsonSerializer.Deserialize<PriceEntryPayload>(form["Payload"].ToString());
    if (entry == null)
    {
        return Results.BadRequest();
    }

    app.Logger.LogInformation("Price entry for site {Site} from user {User} with {Files} photo(s)", entry.SurveyEntityId, user.Id, form.Files.Count);
    return Results.Ok(state.AddPrices(user, entry));
}));
api.MapPost("Pricing/GetPricingRegions", (int[] regionIds) => state.PricingRegions(regionIds));
api.MapGet("Pricing/GetPricingMapPriceBands", (int regionId, int fuelId, DateTime lastTimestamp) =>
    state.PriceBands(regionId, fuelId, lastTimestamp));
api.MapGet("Pricing/GetPricingMapPriceBandsForRegions", (int[] ids, int fuelId) =>
    ids.Select(id => state.PriceBands(id, fuelId, DateTime.MinValue)));
api.MapGet("Pricing/GetPricingMapConfig", (int countryId) => new PricingMapConfigPayload
{
    FuelTypes = state.Data.Fuels.Select(f => new PricingMapFuel { FuelId = f.Id, Name = f.Name, Combined = f.Combined != null }).ToList()
});
api.MapGet("Pricing/GetPricingBandRegionCityMap", (int regionId) =>
    state.Data.Regions.FirstOrDefault(r => r.Id == regionId) is { } region
        ? Results.Ok(new ELLEDEX.Shared.Models.PriceBand.PriceBandRegionCity { PriceBandMapRegionId = region.Id, GeoRegionCityId = region.CityId })
        : Results.NotFound());
api.MapPost("Pricing/GetPricingRegionGlobalBands", ([Microsoft.AspNetCore.Mvc.FromBody] int fuelId) => state.GlobalBands(fuelId));

api.MapGet("Site/GetSiteFuels", (int surveyEntityId) => state.SiteFuels(surveyEntityId));
api.MapGet("Site/GetSiteCityId", (int siteId) => state.RegionOfSite(siteId)?.CityId);
api.MapGet("Site/GetBrands", () => state.Data.Brands.ToDictionary(
    b => b.Id, b => new Brand { BrandId = b.Id, Name = b.Name, BrandLogoId = b.LogoId }));

api.MapGet("User/GetUser", ForUser((_, user) => Task.FromResult(Results.Ok(
    new UserResponse { FirstName = user.FirstName, LastName = user.LastName, Email = user.Email }))));
api.MapPost("User/UpdateProfile", ForUser(async (context, user) => Results.Ok(new UpdateProfileResponse
{
    Result = state.UpdateProfile(user, (await context.Request.ReadFromJsonAsync<ProfileAccountEditPayload>())!)
})));
api.MapPost("User/UpdatePassword", ForUser(async (context, user) =>
{
    var payload = await context.Request.ReadFromJsonAsync<ChangePasswordPayload>();
    return payload != null && state.UpdatePassword(user, payload.Password, payload.VerificationCode) ? Results.Ok() : Results.BadRequest();
}));
api.MapGet("User/SendEmailVerificationCode", ForUser((context, user) =>
{
    var email = context.Request.Query["email"].ToString();
    if (string.IsNullOrWhiteSpace(email))
    {
        return Task.FromResult(Results.Ok(false));
    }

    // No mail goes out from here: the code is written to the log for a tester to type.
    app.Logger.LogWarning("Verification code for {Email}: {Code}", email, state.NewCode(user, email));
    return Task.FromResult(Results.Ok(true));
}));
api.MapGet("User/ValidateEmailVerificationCode", ForUser((context, user) => Task.FromResult(Results.Ok(
    new EmailVerificationResponse(state.CheckCode(user, context.Request.Query["code"]))))));
api.MapPost("User/DeleteData", ForUser((_, user) =>
{
    state.DeleteData(user);
    return Task.FromResult(Results.Ok(true));
}));

api.MapPost("ContactUs/SendContactUs", (ContactUsMsg message) =>
{
    var complete = new[] { message.FirstName, message.LastName, message.Phone, message.EmailAddress, message.Message }
        .All(field => !string.IsNullOrWhiteSpace(field));
    if (complete)
    {
        lock (state.ContactMessages)
        {
            state.ContactMessages.Add(message);
        }
    }

    return Results.Text(complete ? "true" : "false");
});

// Brand logos: the art is not here, so every logo is the same blank placeholder.
var logo = Path.Combine(app.Environment.ContentRootPath, "wwwroot", "genericBrandLogo.png");
app.MapGet("brands/{name}", (string name) => Results.File(logo, "image/png"));

app.Run();

public partial class Program;
