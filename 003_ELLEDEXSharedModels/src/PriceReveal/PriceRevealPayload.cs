/*
 * Names one fuel and the site survey entity ids whose prices are wanted.
 */
namespace ELLEDEX.Shared.Models.PriceReveal;

public class PriceRevealPayload
{
    public int FuelId { get; set; }
    public List<int> SiteSurveyEntityIds { get; set; } = new List<int>();
}
