/*
 * Exercises price entry against the harness server. It uploads prices through the multipart
 * endpoint and reads them back as revealed prices. It checks refusals for signed-out users and
 * unknown sites, the site's fuel list, the PriceEntry page's error snackbars, and the camera
 * feed's buttons. Server calls go through the harness IMMServerAPI, either raw with PostAsync and
 * a form built by Form, or through its typed methods. Page messages are checked through the
 * snackbar service's ShownSnackbars.
 */
using Bunit;
using ELLEDEX.Client.Shared.Pages;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Tests.Harness;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Net.Http.Json;
using System.Text.Json;

namespace ELLEDEX.Tests.Jobs;

public class PriceEntryTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Passes if any snackbar shown so far has exactly this message, so earlier snackbars cannot
    /// hide a later one.
    /// </summary>
    private static void AssertShown(App app, string message) =>
        Assert.Contains(app.Get<ISnackbar>().ShownSnackbars, s => s.Message == message);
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
        // Site 102 gets one priced fuel and one with no entered price, so the response should mark
        // the first a success and the second not.
        var payload = new PriceEntryPayload { SurveyEntityId = 102 };
        payload.FuelPrices.Add(new PriceEntryFuelPrice { FuelId = 2, FuelName = "Unleaded", EnteredPrice = 1777 });
        payload.FuelPrices.Add(new PriceEntryFuelPrice { FuelId = 3, FuelName = "Diesel", EnteredPrice = null });

        // Posting the form directly drives the server's multipart handling rather than the
        // client's UploadPriceEntry.
        var response = await server.PostAsync("api/Pricing/UploadPriceEntry", Form(payload));
        var entries = await response.Content.ReadFromJsonAsync<PriceEntryResponse[]>();
        // Reads fuel 2 for site 102 back through the reveal path; the entered 1777 must be the
        // price now shown.
        var revealed = await server.GetSitePrices(2, [102]);

        // One response per fuel, in the order the fuels were sent.
        Assert.Equal([true, false], entries!.Select(e => e.IsSucces));
        Assert.Equal(1777, revealed.Prices.Single().Price);
        Assert.Equal("N", revealed.Prices.Single().CollectionMethod);
    }

    [Fact]
    public async Task Upload_IsRefusedWhenSignedOutOrForAnUnknownSite()
    {
        await using var app = new App();
        var server = app.Get<IMMServerAPI>();
        // 9999 is the unknown site; 101 is used later as the known one.
        var payload = new PriceEntryPayload { SurveyEntityId = 9999 };
        payload.FuelPrices.Add(new PriceEntryFuelPrice { FuelId = 2, EnteredPrice = 1800 });

        // Signed out, the upload is refused.
        Assert.False(await server.UploadPriceEntry(payload));
        await app.SignInAsync();
        // Signed in, the unknown site is still refused. The same payload with only the site id
        // changed to 101 is then accepted, so this refusal comes from the site id.
        Assert.False(await server.UploadPriceEntry(payload));
        payload.SurveyEntityId = 101;
        Assert.True(await server.UploadPriceEntry(payload));
    }

    [Fact]
    public async Task SiteFuels_AreTheFuelsTheSitePrices()
    {
        await using var app = new App();

        var fuels = await app.Get<IMMServerAPI>().GetSiteFuels(102);

        // The expected list is the price keys of the second site in the first region of the
        // harness data, which is the site queried. The keys are sorted to match the order of the
        // returned fuels.
        Assert.Equal(app.State.Data.Regions[0].Sites[1].Prices.Keys.Order(), fuels.Select(f => f.FuelId));
    }

    [Fact]
    public async Task PriceEntryPage_TellsTheUserOfAMissingSiteTooManyPhotosAndAFailedUpload()
    {
        await using var app = new App();
        await app.SignInAsync();
        var L = app.Get<IStringLocalizer<Global>>();

        // Site 9999 does not exist in region 1, so loading the page must end in the SiteRegion
        // error snackbar.
        var missing = app.Render<PriceEntry>(p => p.Add(c => c.PricingRegionId, 1).Add(c => c.SiteId, 9999));
        missing.WaitForAssertion(() => AssertShown(app, L["PriceEntry.Error.SiteRegion"]), Wait);

        var page = app.Render<PriceEntry>(p => p.Add(c => c.PricingRegionId, 1).Add(c => c.SiteId, 101));
        page.WaitForAssertion(() => Assert.Contains("Unleaded", page.Markup), Wait);
        // Eleven files, one more than the limit of ten, are uploaded in one batch. The whole batch
        // is refused, so not even the first file name reaches the markup.
        page.FindComponent<InputFile>().UploadFiles([.. Enumerable.Range(1, 11).Select(i => InputFileContent.CreateFromBinary([0xFF, 0xD8], $"photo{i}.jpg"))]);
        AssertShown(app, "At most 10 photos can be added at once.");
        Assert.DoesNotContain("photo1.jpg", page.Markup);

        // A price and a device position are supplied before the server is disposed, so the failure
        // that follows comes from the request and must be shown as the upload error.
        page.FindAll("input")[0].Change("185.9");
        app.Storage.Position = new GeolocationCoordinates(-27.39, 153.0);
        await app.Server.DisposeAsync();
        page.FindAll("button").First(b => b.TextContent.Contains(L["PriceEntry.UploadPricesButton"])).Click();
        page.WaitForAssertion(() => AssertShown(app, L["PriceEntry.UploadError"]), Wait);
    }

    [Fact]
    public async Task CameraFeed_GivesTheCaptureOrCancelOnceAndClosesOnEveryPress()
    {
        await using var app = new App();
        var feed = app.Render<CameraFeedProvider>();

        // The capture is started without awaiting so the button can be pressed while it waits;
        // pressing button 1 must complete it with ok set and close the feed.
        var photo = feed.InvokeAsync(() => feed.Instance.GetUserMediaImage());
        feed.FindAll("button")[1].Click();
        Assert.True((await photo).ok);
        Assert.False(feed.Instance.IsCameraFeedOpen());

        // The feed is reopened before each press so that each button is checked to close it.
        await feed.InvokeAsync(feed.Instance.StartCameraFeed);
        feed.FindAll("button")[1].Click();
        Assert.False(feed.Instance.IsCameraFeedOpen());
        await feed.InvokeAsync(feed.Instance.StartCameraFeed);
        // Button 0 closes the feed as well.
        feed.FindAll("button")[0].Click();
        Assert.False(feed.Instance.IsCameraFeedOpen());
    }
}
