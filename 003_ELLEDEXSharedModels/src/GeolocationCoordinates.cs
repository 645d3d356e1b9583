/*
 * Value-type record holding latitude and longitude; altitude and speed default to null.
 */
namespace ELLEDEX.Shared.Models
{
    public record struct GeolocationCoordinates(double Latitude, double Longitude, double? Altitude = null, double? Speed = null);
}
