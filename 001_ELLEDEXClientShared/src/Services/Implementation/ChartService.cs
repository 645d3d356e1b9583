/*
 * Fetches chart data for forecasts, daily averages and regional city averages from the server as
 * JSON, and records in one shared flag whether the most recent call failed. Every method catches
 * any exception, including transport and deserialization failures, sets the flag and returns a
 * fallback instead of throwing. Callers read HasError afterwards.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.ChartModels;
using ELLEDEX.Shared.Models.Forecast;
using System.Net.Http.Json;

namespace ELLEDEX.Client.Shared.Services.Implementation
{
    public class ChartService : IChartService
    {

        private HttpClient _http;
        /// <summary>
        /// All three fetches share this flag and each one overwrites it, so it reflects only the
        /// last completed call. For example, a failed GetDailyAvgGraph followed by a successful
        /// GetRegionalCityAvgData leaves it false.
        /// </summary>
        public bool Error = false;

        public ChartService(HttpClient http)
        {
            _http = http;
        }

        public bool HasError()
        {
            return Error;
        }

        public async Task<ForecastChartResponsePayload?> GetForecastChart(int isFuelId, int cityId)
        {
            // This stays null on failure, so unlike the other two methods this one hands callers
            // null rather than an empty payload.
            ForecastChartResponsePayload? data = null;
            
            try
            {
                data = await _http.GetFromJsonAsync<ForecastChartResponsePayload>($"api/ElroZaApi/GetForecastChart?isFuelId={isFuelId}&cityId={cityId}");
                Error = false;            
            }
            catch (Exception)
            {

               Error = true;        
            }

            return data;
        }


        public async Task<DailyAvgGraphResponsePayload?> GetDailyAvgGraph()
        {
            DailyAvgGraphResponsePayload? gData = null;

            try
            {
                gData = await _http.GetFromJsonAsync<DailyAvgGraphResponsePayload>("api/ElroZaApi/GetDailyAvgGraphData");
                Error = false;

            }
            catch (Exception)
            {
                Error = true;
                // Empty sequences let callers enumerate every collection without null checks when
                // the request fails.
                gData = new DailyAvgGraphResponsePayload()
                {
                    Cities = Enumerable.Empty<City>(),
                    Countries = Enumerable.Empty<Country>(),
                    Fuels = Enumerable.Empty<Fuel>(),
                    GraphData = Enumerable.Empty<DailyAvgGraphPoint>()
                };
            }
            return gData;
        }


        public async Task<RegionalCityAvgResponsePayload?> GetRegionalCityAvgData()
        {
            RegionalCityAvgResponsePayload? cAvg = null;

            try
            {
                cAvg = await _http.GetFromJsonAsync<RegionalCityAvgResponsePayload>("api/ElroZaApi/GetRegionalCityAvgData");
                Error = false;
            }
            catch (Exception)
            {
                Error = true;
                cAvg = new RegionalCityAvgResponsePayload()
                {
                    Averages = Enumerable.Empty<RegionalAverage>()
                };
            }
            return cAvg;
        }
    
    }
}
