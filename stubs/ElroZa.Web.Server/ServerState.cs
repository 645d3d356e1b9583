// Working replacement for the ElroZa web server: the state in memory and every answer computed
// from it. Prices are kept in tenths of a cent, as the client sends and reads them.
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.ChartModels;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.Forecast;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Shared.Models.PriceReveal;
using System.Text.Json;

namespace ElroZa.Web.Server;

public record PricePoint(DateTime TransactionDateUtc, int Price, string CollectionMethod, int? UserId);

public record VerificationCode(string Email, string Code, DateTime ExpiresUtc);

public class ServerState
{
    private const int BandCount = 5;
    private readonly object _lock = new();
    private readonly Dictionary<(int SiteId, int FuelId), List<PricePoint>> _prices = [];
    private readonly Dictionary<(int UserId, DateOnly Day), HashSet<(int SiteId, int FuelId)>> _reveals = [];
    private readonly Dictionary<int, VerificationCode> _codes = [];
    private readonly Dictionary<int, HashSet<string>> _verifiedEmails = [];

    public DataFile Data { get; }

    public List<ContactUsMsg> ContactMessages { get; } = [];

    public TimeSpan CodeLifetime { get; set; } = TimeSpan.FromMinutes(10);

    public ServerState(DataFile data)
    {
        Data = data;
        // The last daily price was collected an hour before the start.
        var latest = DateTime.UtcNow.AddHours(-1);
        foreach (var site in Sites)
        {
            foreach (var (fuelId, daily) in site.Prices)
            {
                _prices[(site.Id, fuelId)] = daily
                    .Select((price, i) => new PricePoint(latest.AddDays(i - daily.Length + 1), price, CollectionMethods.Electronic, null))
                    .ToList();
            }
        }
    }

    public static ServerState Load(string path) =>
        new(JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path), JsonSerializerOptions.Web)!);

    public IEnumerable<DataSite> Sites => Data.Regions.SelectMany(r => r.Sites);

    public DataRegion? RegionOfSite(int siteId) => Data.Regions.FirstOrDefault(r => r.Sites.Any(s => s.Id == siteId));

    public DataUser? UserByToken(string? token) => Data.Users.FirstOrDefault(u => token != null && u.Token == token);

    private int[] MemberFuels(int fuelId) => Data.Fuels.FirstOrDefault(f => f.Id == fuelId)?.Combined ?? [fuelId];

    /// <summary>
    /// The site's price for the fuel as of the time given; for a combined fuel the cheapest of its
    /// members, with the member's id.
    /// </summary>
    public (int FuelId, PricePoint Point)? PriceOf(int siteId, int fuelId, DateTime? asOfUtc = null)
    {
        lock (_lock)
        {
            return MemberFuels(fuelId)
                .Select(f => (FuelId: f, Point: _prices.GetValueOrDefault((siteId, f))?
                    .Where(p => asOfUtc == null || p.TransactionDateUtc <= asOfUtc)
                    .MaxBy(p => p.TransactionDateUtc)))
                .Where(x => x.Point != null)
                .Select(x => ((int FuelId, PricePoint Point)?)(x.FuelId, x.Point!))
                .MinBy(x => x!.Value.Point.Price);
        }
    }

    public IEnumerable<PricingRegion> PricingRegions(IEnumerable<int> regionIds) =>
        Data.Regions.Where(r => regionIds.Contains(r.Id)).Select(r => new PricingRegion
        {
            PricingRegionId = r.Id,
            Sites = r.Sites.Select(s => new PricingRegionSite
            {
                Id = s.Id,
                Name = s.Name,
                Address = s.Address,
                Latitude = s.Lat,
                Longitude = s.Lng,
                BrandId = s.BrandId,
                BrandLogoId = Data.Brands.FirstOrDefault(b => b.Id == s.BrandId)?.LogoId ?? 0,
                Public = s.Public
            }).ToList()
        });

    /// <summary>
    /// Five bands of equal width between the cheapest and the dearest price, in cents; the first
    /// has no lower bound and the last no upper bound.
    /// </summary>
    public static List<PriceBand> Bands(IReadOnlyCollection<int> prices)
    {
        if (prices.Count == 0)
        {
            return [];
        }

        decimal min = prices.Min(), width = (prices.Max() - min) / BandCount;
        return Enumerable.Range(1, BandCount).Select(band => new PriceBand
        {
            BandId = band,
            Begin = band == 1 ? null : Math.Round((min + (band - 1) * width) / 10, 1),
            End = band == BandCount ? null : Math.Round((min + band * width) / 10, 1)
        }).ToList();
    }

    public static int BandOf(int price, List<PriceBand> bands) =>
        bands.LastOrDefault(b => b.Begin == null || price / 10m >= b.Begin)?.BandId ?? 0;

    public PricingMapPriceBandResponse PriceBands(int regionId, int fuelId, DateTime lastTimestamp)
    {
        var region = Data.Regions.FirstOrDefault(r => r.Id == regionId);
        var sitePrices = (region?.Sites ?? [])
            .Select(s => (Site: s, Price: PriceOf(s.Id, fuelId)))
            .Where(x => x.Price != null)
            .Select(x => (x.Site, x.Price!.Value.FuelId, x.Price.Value.Point))
            .ToList();
        var timestamp = sitePrices.Count > 0 ? sitePrices.Max(x => x.Point.TransactionDateUtc) : DateTime.MinValue;
        if (lastTimestamp > DateTime.MinValue && timestamp <= lastTimestamp.ToUniversalTime())
        {
            return new PricingMapPriceBandResponse { Id = regionId, NotModified = true, Timestamp = timestamp };
        }

        var bands = Bands(sitePrices.Select(x => x.Point.Price).ToList());
        return new PricingMapPriceBandResponse
        {
            Id = regionId,
            Timestamp = timestamp,
            PriceBands = bands,
            SiteBands = sitePrices.Select(x => new PricingMapBandSite
            {
                SiteId = x.Site.Id,
                DisplayFuelId = x.FuelId,
                TransactionDateUtc = x.Point.TransactionDateUtc,
                CollectionMethod = x.Point.CollectionMethod,
                Band = BandOf(x.Point.Price, bands)
            }).ToList(),
            PublicPrices = PublicPrices(fuelId, sitePrices.Select(x => x.Site.Id)).Prices
        };
    }

    /// <summary>
    /// Bands over the whole country, and each region's band from its average price, as computed
    /// now.
    /// </summary>
    public PricingRegionGlobalBandsResponse GlobalBands(int fuelId)
    {
        var byRegion = Data.Regions.Select(r => (Region: r, Points: r.Sites
                .Select(s => PriceOf(s.Id, fuelId)).Where(p => p != null).Select(p => p!.Value.Point).ToList()))
            .Where(x => x.Points.Count > 0)
            .ToList();
        var bands = Bands(byRegion.SelectMany(x => x.Points.Select(p => p.Price)).ToList());
        return new PricingRegionGlobalBandsResponse
        {
            GlobalBands = bands.Select(b => new GlobalBand { BandId = b.BandId, Begin = b.Begin, End = b.End }).ToList(),
            PricingRegionGlobalBands = byRegion.Select(x => new PricingRegionGlobalBand
            {
                PricingRegionId = x.Region.Id,
                BandId = BandOf((int)x.Points.Average(p => p.Price), bands),
                LastUpdatedDate = DateTime.UtcNow
            }).ToList()
        };
    }

    public PriceRevealPublicResponse PublicPrices(int fuelId, IEnumerable<int> siteIds) => new()
    {
        Prices = Sites.Where(s => s.Public && siteIds.Contains(s.Id))
            .Select(s => (s.Id, Price: PriceOf(s.Id, fuelId)))
            .Where(x => x.Price != null)
            .Select(x => ToSitePrice(x.Id, x.Price!.Value))
            .ToList()
    };

    private static PriceRevealSitePrice ToSitePrice(int siteId, (int FuelId, PricePoint Point) price) => new()
    {
        SiteId = siteId,
        FuelId = price.FuelId,
        Price = price.Point.Price,
        TransactionDateUtc = price.Point.TransactionDateUtc,
        CollectionMethod = price.Point.CollectionMethod
    };

    /// <summary>
    /// Each site and fuel first revealed today takes one of the user's daily reveals; once none
    /// are left the price comes back empty.
    /// </summary>
    public PriceRevealResponse Reveal(DataUser user, PriceRevealPayload payload)
    {
        lock (_lock)
        {
            var revealed = _reveals.TryGetValue((user.Id, DateOnly.FromDateTime(DateTime.UtcNow)), out var set)
                ? set
                : _reveals[(user.Id, DateOnly.FromDateTime(DateTime.UtcNow))] = [];
            var response = new PriceRevealResponse();
            foreach (var siteId in payload.SiteSurveyEntityIds.Where(id => Sites.Any(s => s.Id == id)))
            {
                var price = PriceOf(siteId, payload.FuelId);
                if (price == null)
                {
                    response.Prices.Add(new PriceRevealSitePrice { SiteId = siteId, FuelId = payload.FuelId });
                    continue;
                }

                if (!revealed.Contains((siteId, payload.FuelId)) && revealed.Count < Data.DailyRevealQuota)
                {
                    revealed.Add((siteId, payload.FuelId));
                }

                response.Prices.Add(revealed.Contains((siteId, payload.FuelId))
                    ? ToSitePrice(siteId, price.Value)
                    : new PriceRevealSitePrice { SiteId = siteId, FuelId = payload.FuelId });
            }

            response.QuotaUsed = revealed.Count;
            response.RemainingQuota = Data.DailyRevealQuota - revealed.Count;
            return response;
        }
    }

    /// <summary>
    /// Stores each entered price as a community price of now; a price for a site that does not
    /// exist, or an empty one, is refused.
    /// </summary>
    public List<PriceEntryResponse> AddPrices(DataUser user, PriceEntryPayload payload)
    {
        var siteExists = Sites.Any(s => s.Id == payload.SurveyEntityId);
        var results = new List<PriceEntryResponse>();
        lock (_lock)
        {
            foreach (var entry in payload.FuelPrices)
            {
                var accepted = siteExists && entry.EnteredPrice is > 0;
                if (accepted)
                {
                    var key = (payload.SurveyEntityId, entry.FuelId);
                    if (!_prices.TryGetValue(key, out var points))
                    {
                        _prices[key] = points = [];
                    }

                    points.Add(new PricePoint(DateTime.UtcNow, entry.EnteredPrice!.Value, CollectionMethods.CommunitySourcingUnverified, user.Id));
                }

                results.Add(new PriceEntryResponse(payload.SurveyEntityId, entry.FuelId, accepted));
            }
        }

        return results;
    }

    public IEnumerable<SiteFuel> SiteFuels(int siteId)
    {
        lock (_lock)
        {
            return _prices.Keys.Where(k => k.SiteId == siteId)
                .Join(Data.Fuels, k => k.FuelId, f => f.Id, (k, f) => new SiteFuel { FuelId = f.Id, Name = f.Name })
                .OrderBy(f => f.FuelId)
                .ToList();
        }
    }

    /// <summary>
    /// The city's average price for the fuel on each of the last days, in tenths of a cent.
    /// </summary>
    public List<(DateTime Day, int Average)> DailyAverages(int cityId, int fuelId, int days = 21)
    {
        var siteIds = Data.Regions.Where(r => r.CityId == cityId).SelectMany(r => r.Sites).Select(s => s.Id).ToList();
        var today = DateTime.UtcNow.Date;
        return Enumerable.Range(0, days)
            .Select(i => today.AddDays(i - days + 1))
            .Select(day => (Day: day, Prices: siteIds
                .Select(id => PriceOf(id, fuelId, day.AddDays(1).AddTicks(-1)))
                .Where(p => p != null).Select(p => p!.Value.Point.Price).ToList()))
            .Where(x => x.Prices.Count > 0)
            .Select(x => (x.Day, (int)Math.Round(x.Prices.Average())))
            .ToList();
    }

    /// <summary>
    /// Low, peak and average over the period, and a rating for today and the next two days from
    /// where the week's trend puts the price against the period's average.
    /// </summary>
    public ForecastChartResponsePayload? Forecast(int fuelId, int cityId)
    {
        var city = Data.Cities.FirstOrDefault(c => c.Id == cityId);
        var averages = DailyAverages(cityId, fuelId);
        if (city == null || averages.Count == 0)
        {
            return null;
        }

        var peak = averages.Last(a => a.Average == averages.Max(x => x.Average));
        var mean = averages.Average(a => a.Average);
        var last = averages[^1];
        var weekAgo = averages[Math.Max(0, averages.Count - 8)];
        var slope = (last.Average - weekAgo.Average) / (double)Math.Max(1, (last.Day - weekAgo.Day).Days);
        return new ForecastChartResponsePayload
        {
            CityId = city.Id,
            CityName = city.Name,
            ISFuelID = fuelId,
            LowPrice = averages.Min(a => a.Average),
            PeakPrice = peak.Average,
            AveragePrice = (int)Math.Round(mean),
            DaysSincePeak = (DateTime.UtcNow.Date - peak.Day).Days,
            Graph = averages.Select(a => new ELLEDEX.Shared.Models.Forecast.ForecastGraphPoint { DateTimeLocal = a.Day, Value = a.Average }).ToList(),
            Forecast = Enumerable.Range(0, 3).Select(i => new ELLEDEX.Shared.Models.ChartModels.Forecast
            {
                DateTimeLocal = DateTime.Today.AddDays(i),
                Value = Rating(last.Average + slope * i, mean)
            }).ToList()
        };
    }

    public static ForecastRating Rating(double price, double mean) =>
        price < mean * 0.995 ? ForecastRating.Happy : price > mean * 1.005 ? ForecastRating.Sad : ForecastRating.Neutral;

    /// <summary>
    /// Each city's fuels carry an id of their own (city * 1000 + fuel), as the graph keys its
    /// series by fuel id alone.
    /// </summary>
    public DailyAvgGraphResponsePayload DailyAverageGraph()
    {
        var plainFuels = Data.Fuels.Where(f => f.Combined == null).ToList();
        var series = Data.Cities.SelectMany(c => plainFuels.Select(f => (City: c, Fuel: f, Points: DailyAverages(c.Id, f.Id))))
            .Where(x => x.Points.Count > 0)
            .ToList();
        return new DailyAvgGraphResponsePayload
        {
            Countries = Data.Countries.Select(c => new Country { CountryId = c.Id, Name = c.Name, AxisLabel = c.AxisLabel, PriceDivider = c.PriceDivider }).ToList(),
            Cities = Data.Cities.Select(c => new City { CityId = c.Id, Name = c.Name, CountryId = c.CountryId }).ToList(),
            Fuels = series.Select(x => new Fuel { FuelId = x.City.Id * 1000 + x.Fuel.Id, Name = x.Fuel.Name, CityId = x.City.Id }).ToList(),
            GraphData = series.SelectMany(x => x.Points.Select(p => new DailyAvgGraphPoint
            {
                CountryId = x.City.CountryId,
                CityId = x.City.Id,
                FuelId = x.City.Id * 1000 + x.Fuel.Id,
                Value = p.Average / 10.0,
                Date = p.Day,
                Name = x.Fuel.Name
            })).ToList()
        };
    }

    public RegionalCityAvgResponsePayload RegionalAverages()
    {
        double Today(int cityId, int fuelId) => DailyAverages(cityId, fuelId, 1).Select(a => a.Average / 10.0).FirstOrDefault();
        return new RegionalCityAvgResponsePayload
        {
            Averages = Data.Cities.Select(c => new RegionalAverage
            {
                StateAbbrev = c.State,
                CityName = c.Name,
                UlpAvg = Today(c.Id, 2),
                DslAvg = Today(c.Id, 3),
                E10Avg = Today(c.Id, 12),
                LpgAvg = Today(c.Id, 4)
            }).ToList()
        };
    }

    public string NewCode(DataUser user, string email)
    {
        var code = Random.Shared.Next(0, 1_000_000).ToString("D6");
        lock (_lock)
        {
            _codes[user.Id] = new VerificationCode(email, code, DateTime.UtcNow + CodeLifetime);
        }

        return code;
    }

    /// <summary>
    /// A valid code verifies the e-mail it was sent to, for this user.
    /// </summary>
    public EmailVerificationResultEnum CheckCode(DataUser user, string? code)
    {
        lock (_lock)
        {
            if (!_codes.TryGetValue(user.Id, out var sent) || sent.Code != code)
            {
                return EmailVerificationResultEnum.Invalid;
            }

            if (sent.ExpiresUtc < DateTime.UtcNow)
            {
                return EmailVerificationResultEnum.Expired;
            }

            (_verifiedEmails.TryGetValue(user.Id, out var emails) ? emails : _verifiedEmails[user.Id] = []).Add(sent.Email);
            return EmailVerificationResultEnum.Verified;
        }
    }

    public UpdateProfileResultEnum UpdateProfile(DataUser user, ProfileAccountEditPayload payload)
    {
        lock (_lock)
        {
            if (!string.Equals(payload.Email, user.Email, StringComparison.OrdinalIgnoreCase))
            {
                if (Data.Users.Any(u => u != user && string.Equals(u.Email, payload.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    return UpdateProfileResultEnum.EmailAlreadyExists;
                }

                if (!_verifiedEmails.GetValueOrDefault(user.Id)?.Contains(payload.Email) ?? true)
                {
                    return UpdateProfileResultEnum.EmailInvalidCode;
                }
            }

            user.FirstName = payload.FirstName;
            user.LastName = payload.LastName;
            user.Email = payload.Email;
            return UpdateProfileResultEnum.Success;
        }
    }

    /// <summary>
    /// The code must be the unexpired one last sent to the user's own e-mail.
    /// </summary>
    public bool UpdatePassword(DataUser user, string password, string code)
    {
        lock (_lock)
        {
            if (password.Length < 6 || !_codes.TryGetValue(user.Id, out var sent) || sent.Code != code
                || sent.Email != user.Email || sent.ExpiresUtc < DateTime.UtcNow)
            {
                return false;
            }

            user.Password = password;
            _codes.Remove(user.Id);
            return true;
        }
    }

    /// <summary>
    /// Removes what the user left here: entered prices, reveals, codes and verified e-mails.
    /// </summary>
    public void DeleteData(DataUser user)
    {
        lock (_lock)
        {
            foreach (var points in _prices.Values)
            {
                points.RemoveAll(p => p.UserId == user.Id);
            }

            foreach (var key in _reveals.Keys.Where(k => k.UserId == user.Id).ToList())
            {
                _reveals.Remove(key);
            }

            _codes.Remove(user.Id);
            _verifiedEmails.Remove(user.Id);
        }
    }
}
