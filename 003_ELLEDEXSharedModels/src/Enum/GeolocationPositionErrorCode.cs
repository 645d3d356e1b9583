/*
 * Geolocation error codes; 1 to 3 match the browser Geolocation API codes.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum GeolocationPositionErrorCode
{
    None = 0,
    PermissionDenied = 1,
    PositionUnavailable = 2,
    Timeout = 3
}
