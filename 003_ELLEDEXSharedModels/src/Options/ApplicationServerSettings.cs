/*
 * Server defaults and limits for favourite areas, site slots, tank size, fuel type and
 * registration credit, plus nested price-entry limits and allowed mobile country codes.
 */
namespace ELLEDEX.Shared.Models.Options;

public class ApplicationServerSettings
{
    public int DefaultMaxFreeFavArea { get; set; }

    public int DefaultMaxPaidFavArea { get; set; }

    public int DefaultMaxFreeSiteSlot { get; set; }

    public int DefaultMaxPaidSiteSlot { get; set; }

    public int DefaultTankSizeLiters { get; set; }

    public int DefaultFuelTypeId { get; set; }

    public int DefaultCreditOnRegistration { get; set; }

    public string DeploymentType { get; set; }

    public string ApplicationKey { get; set; }

    /// <summary>
    /// Created up front so PriceEntry is not null when no section sets it.
    /// </summary>
    public PriceEntryApplicationSettings PriceEntry { get; set; } = new PriceEntryApplicationSettings();

    public string PriceEntryApplicationKey { get; set; } = default!;

    public int PricingChartGeoRegionLevel { get; set; }

    /// <summary>
    /// Empty array rather than null when no codes are configured.
    /// </summary>
    public string[] AllowedMobileCountryCodes { get; set; } = Array.Empty<string>();
}

public class PriceEntryApplicationSettings
{
    public int MaxDistance { get; set; }

    public int MaxAllowedFiles { get; set; }

    public int MaxFileSize { get; set; }

    /// <summary>
    /// MaxPrice and MinPrice are init-only, so they cannot change after the object is initialized.
    /// </summary>
    public int MaxPrice { get; init; }

    public int MinPrice { get; init; }
}
