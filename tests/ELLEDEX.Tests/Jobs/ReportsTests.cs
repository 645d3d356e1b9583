/*
 * Tests the reports side: forecast and daily-average figures from IChartService against the
 * harness data, its error handling, and the ForecastChart and DailyAvgGraph components. Some tests
 * replace the registered IChartService with one built by Charts. That service is backed by the
 * Answer handler, which answers each request from a function of its query string, or with 404. A
 * component can then be given chosen response bodies without the harness server. The replacement
 * is registered before the component renders, so it is the service injected.
 */
using Bunit;
using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.ChartModels;
using ELLEDEX.Shared.Models.Forecast;
using ELLEDEX.Tests.Harness;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using System.Net;
using System.Text.Json;
using static ELLEDEX.Client.Shared.Shared.DailyAvgGraph;

namespace ELLEDEX.Tests.Jobs;

public class ReportsTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task Forecast_IsComputedFromTheCitysDailyAverages()
    {
        await using var app = new App();
        var averages = app.State.DailyAverages(1, 2);

        // The arguments run fuel then city, the reverse of DailyAverages(city, fuel).
        var forecast = await app.Get<IChartService>().GetForecastChart(2, 1);

        Assert.Equal("Brisbane", forecast!.CityName);
        // The graph carries each daily average unchanged, and the low and peak prices are its
        // minimum and maximum.
        Assert.Equal(averages.Select(a => a.Average), forecast.Graph.Select(g => g.Value));
        Assert.Equal(averages.Min(a => a.Average), forecast.LowPrice);
        Assert.Equal(averages.Max(a => a.Average), forecast.PeakPrice);
        Assert.Equal(3, forecast.Forecast.Count());
        Assert.False(app.Get<IChartService>().HasError());
    }

    [Fact]
    public async Task DailyAveragesAndRegionalTable_CoverEveryCity()
    {
        await using var app = new App();
        var charts = app.Get<IChartService>();

        var daily = await charts.GetDailyAvgGraph();
        var regional = await charts.GetRegionalCityAvgData();

        Assert.Equal(app.State.Data.Cities.Select(c => c.Name), daily!.Cities.Select(c => c.Name));
        // Every fuel listed must have at least one graph point for the same fuel and city.
        Assert.All(daily.Fuels, f => Assert.Contains(daily.GraphData, p => p.FuelId == f.FuelId && p.CityId == f.CityId));
        // The first daily average of fuel 3 in city 2, divided by 10, must be the Gold Coast row's
        // DslAvg.
        Assert.Equal(app.State.DailyAverages(2, 3, 1)[0].Average / 10.0, regional!.Averages.Single(a => a.CityName == "Gold Coast").DslAvg);
    }

    [Fact]
    public async Task ChartService_ReportsAnErrorForAMissingForecastOrAnUnreadableBody()
    {
        await using var app = new App();
        var charts = app.Get<IChartService>();
        app.Get<IHttpClientInterceptorService>();

        // City 42 has no forecast, so the call returns null, sets HasError and shows the not-found
        // snackbar.
        Assert.Null(await charts.GetForecastChart(2, 42));
        Assert.True(charts.HasError());
        Assert.Contains(app.Get<ISnackbar>().ShownSnackbars, s => s.Message == "The requested resource was not found.");

        // A body that is not JSON gives an empty Averages list rather than null, with HasError
        // set.
        var unreadable = Charts(_ => "<html>");
        Assert.Empty((await unreadable.GetRegionalCityAvgData())!.Averages);
        Assert.True(unreadable.HasError());
    }

    [Fact]
    public async Task ForecastChart_ShowsOnlyTheChosenCitysForecast()
    {
        await using var app = new App();
        // Forecast takes fuel then city, as GetForecastChart does.
        var brisbane = app.State.Forecast(2, 1)!;
        var goldCoast = app.State.Forecast(2, 2)!;
        // Removing the second city's forecast entries lets the chart be checked for a city that
        // has a graph but no faces.
        goldCoast.Forecast = null!;
        // The replacement answers by the cityId in the query; any other city, such as 42, gets
        // 404.
        app.Context.Services.AddSingleton<IChartService>(Charts(query =>
            query.Contains("cityId=1") ? JsonSerializer.Serialize(brisbane) : query.Contains("cityId=2") ? JsonSerializer.Serialize(goldCoast) : null));
        var chart = app.Render<ForecastChart>(p => p
            .Add(c => c.Fuel, new PricingMapFuel { FuelId = 2, Name = "Unleaded" })
            .Add(c => c.CityId, 42)
            .Add(c => c.Configuration, new ChartConfiguration { ShowForecastFaces = true, ForecastTabText = "Forecast" }));
        // Rendering with city 42 first must show the no-forecast text.
        chart.WaitForAssertion(() => Assert.Contains("No forecast available", chart.Markup), Wait);

        // Re-rendering with a new CityId must replace what was shown: city 1 brings three faces
        // and city 2 none.
        chart.Render(p => p.Add(c => c.CityId, 1));
        chart.WaitForAssertion(() => Assert.Contains("Brisbane", chart.Markup), Wait);
        Assert.Equal(3, chart.FindComponents<ForecastFace>().Count);

        chart.Render(p => p.Add(c => c.CityId, 2));
        chart.WaitForAssertion(() => Assert.Contains("Gold Coast", chart.Markup), Wait);
        Assert.Empty(chart.FindComponents<ForecastFace>());
    }

    [Fact]
    public async Task DailyAvgGraph_TakesAFuelWithoutPricesFromStorageAndFromAdd()
    {
        await using var app = new App();
        var graph = app.State.DailyAverageGraph();
        var unpriced = new Fuel { FuelId = 1004, Name = "LPG", CityId = 1 };
        // Fuel 1004 is added to the list and given a single graph point with no price set, so it
        // is a fuel without prices.
        graph.Fuels = [.. graph.Fuels.Where(f => f.FuelId != unpriced.FuelId), unpriced];
        graph.GraphData = [.. graph.GraphData.Where(p => p.FuelId != unpriced.FuelId), new DailyAvgGraphPoint { FuelId = unpriced.FuelId, CityId = 1, CountryId = 1, Date = DateTime.Today }];
        app.Context.Services.AddSingleton<IChartService>(Charts(_ => JsonSerializer.Serialize(graph)));
        var storage = app.Get<IStorageService>();
        // The selection and options are saved before rendering, so the component restores this
        // fuel when it loads.
        await storage.SaveSelectedDailyAvgGraphFuel(new Dictionary<int, int> { [unpriced.FuelId] = 1 });
        await storage.SaveDailyAvgGraphOptions(new DailyAvgGraphOptions { Country = graph.Countries.First(), City = graph.Cities.First(), Fuel = unpriced });

        var page = app.Render<DailyAvgGraph>();
        page.WaitForAssertion(() => Assert.Contains("1. Brisbane-LPG", page.Markup), Wait);
        // After Add the same entry must still be listed.
        page.FindAll("button").First(b => b.TextContent.Contains("Add")).Click();

        Assert.Contains("1. Brisbane-LPG", page.Markup);
    }

    /// <summary>
    /// The chart service over a server that answers each query with the body given, or 404.
    /// </summary>
    private static ChartService Charts(Func<string, string?> body) =>
        new(new HttpClient(new Answer(body)) { BaseAddress = new Uri("http://localhost/") });

    /// <summary>
    /// Builds the response from the query alone, ignoring the path: a null from the function
    /// becomes 404, and any text a 200 with that text as its body.
    /// </summary>
    private sealed class Answer(Func<string, string?> body) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(body(request.RequestUri!.Query) is { } text
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(text) }
                : new HttpResponseMessage(HttpStatusCode.NotFound));
    }
}
