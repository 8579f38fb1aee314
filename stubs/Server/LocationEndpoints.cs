// Stand-in for the pharmacy's backend: departments, cities and EPS (filter "1" orders, "2" turns), locality zones,
// drugstores of a zone by distance, and the coverage of an address.
using System.Globalization;

namespace AppMedicamentos.Server;

public static class LocationEndpoints
{
    public static void Map(RouteGroupBuilder secured)
    {
        #region Locations and EPS

        // ?filter=1|2 -> the departments with a city offered in that flow
        secured.MapGet("/api/locations/states", (HttpRequest request, Store store) =>
        {
            string filter = request.Query["filter"];
            lock (store)
                return Results.Ok(new
                {
                    States = store.States
                        .Where(s => store.Cities.Any(c => c.StateId == s.Id && c.Filters.Contains(filter)))
                        .Select(s => new { s.Id, s.Name }).ToList()
                });
        });

        // ?filter=1|2&stateId= -> the department's cities offered in that flow, with their DANE code
        secured.MapGet("/api/locations/cities", (HttpRequest request, Store store) =>
        {
            string filter = request.Query["filter"], stateId = request.Query["stateId"];
            lock (store)
                return Results.Ok(new
                {
                    Cities = store.Cities
                        .Where(c => c.StateId == stateId && c.Filters.Contains(filter))
                        .Select(c => new { c.Id, c.Name, c.DaneCode }).ToList()
                });
        });

        // ?filter=1|2&cityId= -> the EPS serving the city in that flow
        secured.MapGet("/api/eps/city", (HttpRequest request, Store store) =>
        {
            string filter = request.Query["filter"], cityId = request.Query["cityId"];
            lock (store)
                return Results.Ok(new
                {
                    Eps = store.Eps
                        .Where(e => e.Cities.Contains(cityId) && e.Filters.Contains(filter))
                        .Select(e => new { e.IdEps, e.EpsName, e.HasPharmacy, e.ApplyElectronicFormula }).ToList()
                });
        });

        // ?cityId= -> the city's locality zones
        secured.MapGet("/api/locations/zones", (HttpRequest request, Store store) =>
        {
            string cityId = request.Query["cityId"];
            lock (store)
                return Results.Ok(new
                {
                    LocalityZones = store.LocalityZones.Where(z => z.City == cityId)
                        .Select(z => new { id = z.Id, city = z.City, name = z.Name }).ToList()
                });
        });

        #endregion

        #region Drugstores

        // ?zoneId=&longitude=&latitude=&pluginId= -> the zone's drugstores (every one if no zone), nearest first;
        // with no position, by name and without distance
        secured.MapGet("/api/pharmacies", (HttpRequest request, Store store) =>
        {
            string zoneId = request.Query["zoneId"];
            bool hasPosition = TryParse(request.Query["latitude"], out var latitude) & TryParse(request.Query["longitude"], out var longitude);
            lock (store)
            {
                var pharmacies = store.Pharmacies.Where(p => string.IsNullOrEmpty(zoneId) || p.Zone == zoneId)
                    .Select(p => (Pharmacy: p, Km: hasPosition ? DistanceKm(latitude, longitude, p.Latitude, p.Longitude) : 0));
                pharmacies = hasPosition ? pharmacies.OrderBy(p => p.Km) : pharmacies.OrderBy(p => p.Pharmacy.Name, StringComparer.InvariantCulture);
                return Results.Ok(new
                {
                    Pharmacies = pharmacies.Select(p => new
                    {
                        id = p.Pharmacy.Id,
                        zone = p.Pharmacy.Zone,
                        name = p.Pharmacy.Name,
                        longitude = p.Pharmacy.Longitude.ToString(CultureInfo.InvariantCulture),
                        latitude = p.Pharmacy.Latitude.ToString(CultureInfo.InvariantCulture),
                        distance = !hasPosition ? null : p.Km < 1 ? Math.Round(p.Km * 1000).ToString(CultureInfo.InvariantCulture) : p.Km.ToString("0.0", CultureInfo.InvariantCulture),
                        units = !hasPosition ? null : p.Km < 1 ? "m" : "km",
                        address = p.Pharmacy.Address
                    }).ToList()
                });
            }
        });

        #endregion

        #region Coverage

        // ?daneCode=&address= -> Code "200" when the city has home delivery and an address is given, else "404"
        secured.MapGet("/api/patients/coverage", (HttpRequest request, Store store) =>
        {
            string daneCode = request.Query["daneCode"], address = request.Query["address"];
            lock (store)
                return Results.Ok(store.CoveredCities.Contains(daneCode) && !string.IsNullOrWhiteSpace(address)
                    ? new { Code = "200", Description = "La dirección tiene cobertura" }
                    : new { Code = "404", Description = "La dirección no tiene cobertura" });
        });

        #endregion
    }

    static bool TryParse(string value, out double number) =>
        double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);

    // Great-circle distance in kilometres
    public static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
    {
        const double radius = 6371.0, rad = Math.PI / 180;
        double dLat = (lat2 - lat1) * rad, dLon = (lon2 - lon1) * rad;
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return 2 * radius * Math.Asin(Math.Sqrt(a));
    }
}
