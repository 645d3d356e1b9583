/*
 * Pairs the survey entity and fuel identifiers that name a price entry.
 */
using System.ComponentModel.DataAnnotations;

namespace ELLEDEX.Shared.Models.PriceEntry;

public record PriceEntryRequest
{
    public int SurveyEntityId { get; init; }
    public int FuelId { get; init; }
}
