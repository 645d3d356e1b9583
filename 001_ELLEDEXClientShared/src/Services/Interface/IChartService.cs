/*
 * Chart data for forecasts by fuel and city, daily averages and regional city averages, plus an
 * error flag.
 */
using ELLEDEX.Shared.Models.Forecast;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IChartService
{
	bool HasError();
	Task<ForecastChartResponsePayload?> GetForecastChart(int isFuelId, int cityId);
	Task<DailyAvgGraphResponsePayload?> GetDailyAvgGraph();
	Task<RegionalCityAvgResponsePayload?> GetRegionalCityAvgData();
}
