/*
 * Gets the device position and turns a position into street addresses through the Geolocator
 * plugin. Both methods first pass the location permission through UtilsHelper.CheckPermissions.
 * GetCurrentAddressForPosition falls back to GetCurrentLocation when given no position, so one
 * call can go from permission to fix to addresses. A refused permission, a disabled GPS or no fix
 * gives null or an empty list, and thrown errors come back as a GeolocationException with
 * PositionUnavailable.
 */
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppMedicamentos.Helpers
{
    public static class GPSLocationHelper
    {
        public static async Task<Position> GetCurrentLocation()
        {
            Position position = null;

            try
            {
                if (!await UtilsHelper.CheckPermissions(Permission.Location))
                    return null;

                var LocatorGPS = CrossGeolocator.Current;
                if (!LocatorGPS.IsGeolocationEnabled)
                    return null; // GPS deshabilitado

                LocatorGPS.DesiredAccuracy = 500; // Presición 0.5km
                // Waits at most three seconds for a fix, passes no cancellation token and asks for
                // heading as well.
                position = await LocatorGPS.GetPositionAsync(TimeSpan.FromSeconds(3), null, true);
                if (position == null)
                    return position;
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including one from the permission check, surfaces
                // as a GeolocationException that carries the original error as its inner
                // exception.
                throw new GeolocationException(GeolocationError.PositionUnavailable, ex);
            }

            return position;
        }

        public static async Task<List<Address>> GetCurrentAddressForPosition(Position savedPosition)
        {
            IEnumerable<Address> addresses = new List<Address>();

            try
            {
                // Si no se recibe una posición busca la localización actual.
                if (savedPosition == null)
                    savedPosition = await GetCurrentLocation();

                if (savedPosition == null || !await UtilsHelper.CheckPermissions(Permission.Location))
                    return addresses.ToList();

                addresses = await CrossGeolocator.Current
                                .GetAddressesForPositionAsync(
                                    savedPosition, "YOUR_MAPS_API_KEY");
            }
            catch (Exception ex)
            {
                throw new GeolocationException(GeolocationError.PositionUnavailable, ex);
            }

            return addresses.ToList();
        }
    }
}
