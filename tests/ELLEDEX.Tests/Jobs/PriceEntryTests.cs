using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Tests.Harness;
using System.Net.Http.Json;
using System.Text.Json;

namespace ELLEDEX.Tests.Jobs;

public class PriceEntryTests
{
    /// <summary>
    /// The form PriceEntry.UploadPrices sends: the payload as JSON in "Payload" and the photos as
    /// "files".
    /// </summary>
    private static MultipartFormDataContent Form(PriceEntryPayload payload) => new()
    {
        { new StringContent(JsonSerializer.Serialize(payload)), "Payload" },
        { new ByteArrayContent([0xFF, 0xD8, 0xFF]), "\"files\"", "photo.jpg" }
    };

    [Fact]
    public async Task UploadedPrice_IsWhatTheNextRevealShows()
    {
        await using var app = new App();
        await app.SignInAsync();
        var server = app.Get<IMMServerAPI>();
        var payload = new PriceEntryPayload { SurveyEntityId = 102 };
        payload.FuelPrices.Add(new PriceEntryFuelPrice { FuelId = 2, FuelName = "Unleaded", EnteredPrice = 1777 });
        payload.FuelPrices.Add(new PriceEntryFuelPrice { FuelId = 3, FuelName = "Diesel", EnteredPrice = null });

        var response = await server.PostAsync("api/Pricing/UploadPriceEntry", Form(payload));
        var entries = await response.Content.ReadFromJsonAsync<PriceEntryResponse[]>();
        var revealed = await server.GetSitePrices(2, [102]);

        Assert.Equal([true, false], entries!.Select(e => e.IsSucces));
        Assert.Equal(1777, revealed.Prices.Single().Price);
        Assert.Equal("N", revealed.Prices.Single().CollectionMethod);
    }

    [Fact]
    public async Task Upload_IsRefusedWhenSignedOutOrForAnUnknownSite()
    {
        await using var app = new App();
        var server = app.Get<IMMServerAPI>();
        var payload = new PriceEntryPayload { SurveyEntityId = 9999 };
        payload.FuelPrices.Add(new PriceEntryFuelPrice { FuelId = 2, EnteredPrice = 1800 });

        Assert.False(await server.UploadPriceEntry(payload));
        await app.SignInAsync();
        Assert.False(await server.UploadPriceEntry(payload));
        payload.SurveyEntityId = 101;
        Assert.True(await server.UploadPriceEntry(payload));
    }

    [Fact]
    public async Task SiteFuels_AreTheFuelsTheSitePrices()
    {
        await using var app = new App();

        var fuels = await app.Get<IMMServerAPI>().GetSiteFuels(102);

        Assert.Equal(app.State.Data.Regions[0].Sites[1].Prices.Keys.Order(), fuels.Select(f => f.FuelId));
    }
}
