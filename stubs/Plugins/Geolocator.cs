// Stand-in for Plugin.Geolocator: the phone's GPS. It reports the position its caller sets in CrossGeolocator.Position
// (null = no fix) when CrossGeolocator.IsGeolocationEnabled (on unless set otherwise).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();

        /// <summary>Where the phone is; null = the GPS gets no fix.</summary>
        public static Position Position { get; set; }

        /// <summary>Whether the user has the GPS on.</summary>
        public static bool IsGeolocationEnabled { get; set; } = true;
    }

    internal sealed class GeolocatorImplementation : IGeolocator
    {
        public bool IsGeolocationEnabled => CrossGeolocator.IsGeolocationEnabled;

        public double DesiredAccuracy { get; set; }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var position = CrossGeolocator.Position;
            return Task.FromResult(IsGeolocationEnabled && position != null
                ? new Position { Latitude = position.Latitude, Longitude = position.Longitude }
                : null);
        }

        /// <summary>The phone has no geocoder here: no addresses are known for any position.</summary>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null) =>
            Task.FromResult<IEnumerable<Address>>(new List<Address>());
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        bool IsGeolocationEnabled { get; }

        double DesiredAccuracy { get; set; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);

        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
    }

    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class Address
    {
    }

    public enum GeolocationError
    {
        PositionUnavailable
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error, Exception innerException)
            : base("A geolocation error occured: " + error, innerException)
        {
        }
    }
}
