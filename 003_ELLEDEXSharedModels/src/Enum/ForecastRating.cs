/*
 * Three-way forecast rating whose values -1, 0 and 1 carry its sign.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum ForecastRating
{
    Sad = -1,
    Neutral = 0,
    Happy = 1
}
