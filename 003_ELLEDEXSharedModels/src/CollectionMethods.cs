namespace ELLEDEX.Shared.Models;

/// <summary>
/// One-letter codes for where a price came from; they appear in
/// PricingMapBandSite.CollectionMethod, so each must stay unique.
/// </summary>
public static class CollectionMethods
{
    // Pricing Source - Electronic Terminal
    public const string Electronic = "E";

    // Pricing Source - Manual
    public const string Manual = "M";
    /// <summary>
    /// Further manual sources.
    /// </summary>
    public const string DrararioManual = "W";
    public const string LantaTixManual = "P";

    // Pricing Source - United App
    public const string UnitedAppService = "U";

    // Pricing Source - Community
    public const string CommunitySourcing = "C";

    // Pricing Source - Owner
    public const string Owner = "O";

    // Pricing Source - Community Verified
    public const string CommunitySourcingVerified = "V";

    // Pricing Source - Community Not Verified
    public const string CommunitySourcingUnverified = "N";

    // Pricing Source - Community Verified Photo Hash
    public const string CommunitySourcingPhotoVerified = "F";

    // Pricing Source - Government
    public const string Government = "G";

    // Pricing Source - Alternative Community
    public const string AlternativeCommunitySourcing = "B";

    /// <summary>
    /// Alternative community sourcing, not verified.
    /// </summary>
    public const string AlternativeCommunityUnverified = "S";
}
