/*
 * Positional value record echoing the request's identifiers alongside a success flag.
 */
namespace ELLEDEX.Shared.Models.PriceEntry;

public record struct PriceEntryResponse(int SurveyEntityId, int FuelId, bool IsSucces);
