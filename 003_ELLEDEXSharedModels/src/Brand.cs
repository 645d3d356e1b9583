/*
 * A brand's id, display name and logo id.
 */
namespace ELLEDEX.Shared.Models;

public class Brand
{
    public int BrandId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int BrandLogoId { get; set; }
}
