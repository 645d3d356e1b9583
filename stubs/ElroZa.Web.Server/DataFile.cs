// Working replacement for the ElroZa web server: the shape of data.json, the state it starts from.
namespace ElroZa.Web.Server;

public record DataFile(
    List<DataCountry> Countries,
    List<DataCity> Cities,
    List<DataFuel> Fuels,
    List<DataBrand> Brands,
    List<DataRegion> Regions,
    Dictionary<string, DataVersion> Versions,
    List<DataUser> Users,
    int DailyRevealQuota);

public record DataCountry(int Id, string Name, string AxisLabel, int PriceDivider);

public record DataCity(int Id, string Name, int CountryId, string State);

/// <summary>
/// A combined fuel stands for its member fuels and shows the cheapest of them.
/// </summary>
public record DataFuel(int Id, string Name, int[]? Combined);

public record DataBrand(int Id, string Name, int LogoId);

public record DataRegion(int Id, string Name, int CityId, double[] Bounds, List<DataSite> Sites);

/// <summary>
/// Prices are daily, in tenths of a cent, the last one today's.
/// </summary>
public record DataSite(int Id, string Name, string Address, double Lat, double Lng, int BrandId, bool Public, Dictionary<int, int[]> Prices);

public record DataVersion(bool IsSupported, string UpdateMessage);

public class DataUser
{
    public int Id { get; set; }
    public string Token { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
}
