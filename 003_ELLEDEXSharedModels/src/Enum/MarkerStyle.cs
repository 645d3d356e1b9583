/*
 * Chooses colored or grey marker rendering.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum MarkerStyle
{
    Color,
    Grey
}
