using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Tests.Harness;
using System.Net;

namespace ELLEDEX.Tests.Jobs;

public class ReportsTests
{
    [Fact]
    public async Task Forecast_IsComputedFromTheCitysDailyAverages()
    {
        await using var app = new App();
        var averages = app.State.DailyAverages(1, 2);

        var forecast = await app.Get<IChartService>().GetForecastChart(2, 1);

        Assert.Equal("Brisbane", forecast!.CityName);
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
        Assert.All(daily.Fuels, f => Assert.Contains(daily.GraphData, p => p.FuelId == f.FuelId && p.CityId == f.CityId));
        Assert.Equal(app.State.DailyAverages(2, 3, 1)[0].Average / 10.0, regional!.Averages.Single(a => a.CityName == "Gold Coast").DslAvg);
    }

    [Fact]
    public async Task ChartService_ReportsAnErrorForAMissingForecastOrAnUnreadableBody()
    {
        await using var app = new App();
        var charts = app.Get<IChartService>();

        Assert.Null(await charts.GetForecastChart(2, 42));
        Assert.True(charts.HasError());

        var unreadable = new ChartService(new HttpClient(new Answer(HttpStatusCode.OK, "<html>")) { BaseAddress = new Uri("http://localhost/") });
        Assert.Empty((await unreadable.GetRegionalCityAvgData())!.Averages);
        Assert.True(unreadable.HasError());
    }

    private sealed class Answer(HttpStatusCode status, string body) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
    }
}
