/*
 * Renders client pages and shared components in the harness App and checks their markup against
 * the harness State. It covers the contact form refusing and then accepting input, and the reports
 * page opened from a query string or shaped by ApplicationSettings. It also covers the profile
 * account form's update and no-change messages, and SingleSelect passing on a dropdown pick. Each
 * test builds its own App and disposes it at the end. Content that arrives asynchronously is
 * awaited with WaitForAssertion, bounded by the shared Wait.
 */
using Bunit;
using ELLEDEX.Client.Shared.Pages;
using ELLEDEX.Client.Shared.Shared.Inputs;
using ELLEDEX.Client.Shared.Shared.Profile;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Tests.Harness;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace ELLEDEX.Tests.Jobs;

public class PageTests
{
    /// <summary>
    /// Upper bound for WaitForAssertion, which retries its assertion until it passes or this much
    /// time has gone by.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task ContactUs_SendsAValidFormAndRefusesAnEmptyOne()
    {
        await using var app = new App();
        var page = app.Render<ContactUs>();

        // Submitting before any field is filled must show the validation message and leave
        // ContactMessages empty, so nothing is sent when validation fails.
        page.Find("form").Submit();
        Assert.Contains("Please ensure all fields have a valid value.", page.Markup);
        Assert.Empty(app.State.ContactMessages);

        var inputs = page.FindAll("input, textarea");
        string[] values = ["Ann", "Lee", "ann@example.com", "0412345678", "Where is the cheapest diesel?"];
        for (var i = 0; i < values.Length; i++)
        {
            // The fields are looked up again on each pass because each Change can re-render the
            // form and leave earlier found elements stale. The five values are matched to the
            // fields by their order in the markup.
            page.FindAll("input, textarea")[i].Change(values[i]);
        }

        page.Find("form").Submit();
        page.WaitForAssertion(() => Assert.Contains("Thank you. Your message was submitted.", page.Markup), Wait);
        Assert.Equal("ann@example.com", Assert.Single(app.State.ContactMessages).EmailAddress);
    }

    [Fact]
    public async Task Reports_ALinkedFuelAndCityOpenTheForecast()
    {
        await using var app = new App();
        // Navigating before Render puts the query string in place for Reports to read on its first
        // render: city 1 and fuel 2.
        app.Get<NavigationManager>().NavigateTo("reports?forecastCity=1&forecastFuel=2");

        var page = app.Render<Reports>();

        page.WaitForAssertion(() => Assert.Contains("Brisbane", page.Markup), Wait);
        Assert.Contains("Unleaded", page.Markup);
        // The harness average is divided by 10 and formatted N1 to give the figure expected in
        // bold; an average of 1859, for example, would be expected as 185.9.
        var today = app.State.DailyAverages(1, 2)[^1].Average / 10.0;
        Assert.Contains($"<strong>{today:N1}</strong>", page.Markup);
        // With default settings the Regional label appears; the next test turns it off.
        Assert.Contains("Regional", page.Markup);
    }

    [Fact]
    public async Task Reports_TheRegionalTabFollowsItsOwnSetting()
    {
        await using var app = new App();
        var settings = app.Get<ApplicationSettings>();
        // Both settings are changed before Render so the page reads them when it is first built.
        settings.ShowRegionalTab = false;
        settings.ShowForecastFaces = true;

        var page = app.Render<Reports>();

        page.WaitForAssertion(() => Assert.Contains("Metro", page.Markup), Wait);
        // The tab stays hidden even with forecast faces switched on, so the two settings act
        // independently.
        Assert.DoesNotContain("Regional", page.Markup);
    }

    [Fact]
    public async Task ProfileAccount_UpdatesTheNameAndSaysWhenNothingChanged()
    {
        await using var app = new App();
        await app.SignInAsync();
        var account = app.Render<ProfileAccount>();
        account.WaitForAssertion(() => Assert.Contains("test.user@example.com", account.Markup), Wait);
        // A function rather than a stored element, so each click finds the button in the markup as
        // re-rendered by the previous click.
        var update = () => account.FindAll("button").First(b => b.TextContent.Contains("Update account"));

        account.FindAll("input")[0].Change("Tess");
        update().Click();

        account.WaitForAssertion(() => Assert.Contains("Updated your account details", account.Markup), Wait);
        // The change must reach the harness State, looked up by the signed-in user's token, and
        // not just the page.
        Assert.Equal("Tess", app.State.UserByToken("test-user-token-1")!.FirstName);
        // A second click with the name unchanged must report that there is nothing to update.
        update().Click();
        account.WaitForAssertion(() => Assert.Contains("No changes detected", account.Markup), Wait);
    }

    [Fact]
    public async Task SingleSelect_APickInTheDropdownIsReported()
    {
        await using var app = new App();
        // The width is set before Render so the component reads it on its first render.
        app.Storage.WindowWidth = 1280;
        PricingMapFuel[] fuels = [new() { FuelId = 2, Name = "Unleaded" }, new() { FuelId = 3, Name = "Diesel" }];
        List<PricingMapFuel> picked = [];
        var select = app.Render<SingleSelect<PricingMapFuel>>(p => p
            .Add(c => c.Data, fuels).Add(c => c.TextField, "Name").Add(c => c.ValueField, "FuelId").Add(c => c.Label, "Fuel")
            .Add(c => c.OnSelectChange, picked.Add));
        // The inner MudSelect may appear only after an asynchronous render, so the test waits
        // until FindComponent stops throwing.
        select.WaitForAssertion(() => select.FindComponent<MudSelect<PricingMapFuel>>(), Wait);
        var dropdown = select.FindComponent<MudSelect<PricingMapFuel>>();

        // Raising ValueChanged through the dispatcher acts as the user choosing the second fuel.
        await dropdown.InvokeAsync(() => dropdown.Instance.ValueChanged.InvokeAsync(fuels[1]));

        // The callback must fire exactly once, and the same instance must become the value of both
        // the wrapper and the inner select.
        Assert.Equal([fuels[1]], picked);
        Assert.Same(fuels[1], select.Instance.Value);
        Assert.Same(fuels[1], dropdown.Instance.Value);
    }
}
