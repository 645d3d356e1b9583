using ELLEDEX.Shared.Models;
using System;

namespace ELLEDEX.Client.Shared.Services.Interface
{
    /// <summary>
    /// Includes extension methods used to 
    /// handle Geocoordinates in a more convenient way.
    /// </summary>
    public static class GeolocationExtensions
    {
        /// <summary>
        /// This method uses the haversine formula to calculate a distance between
        /// 2 Coordinates.
        /// </summary>
        /// <param name="g1">The first geolocation coordinate.</param>
        /// <param name="g2">The second geolcokation coordinate.</param>
        /// <returns>Distance.</returns>
        public static double GetDistanceBetweenCoordinates(this GeolocationCoordinates g1, GeolocationCoordinates g2)
        {
            const double R = 6371e3; // metres
            double lat1 = (g1.Latitude * Math.PI) / 180;//φ1,
            double lat2 = (g2.Latitude * Math.PI) / 180;//φ2
            double latDiff = ((g2.Latitude - g1.Latitude) * Math.PI) / 180;//Δφ
            double lonDiff = ((g2.Longitude - g1.Longitude) * Math.PI) / 180;//Δλ

            double a = Math.Sin(latDiff / 2) * Math.Sin(latDiff / 2) +
                       Math.Cos(lat1) * Math.Cos(lat2) *
                       Math.Sin(lonDiff / 2) * Math.Sin(lonDiff / 2);

            // Atan2 keeps the result accurate for both very short and near-antipodal distances. A
            // point compared with itself gives a = 0 and a distance of 0.
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            return R * c;
        }
    }
}
