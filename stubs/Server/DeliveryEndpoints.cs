// Stand-in for the pharmacy's backend: delivery dates and time slots of an EPS in a city, counted from today
// (no deliveries on Sundays), and the custom-date slots up to a last day.
using System.Globalization;

namespace AppMedicamentos.Server;

public static class DeliveryEndpoints
{
    public static void Map(RouteGroupBuilder secured)
    {
        // ?cityId=&epsId= -> the schedule's delivery days from today + FromDay, each with the schedule's slots
        secured.MapGet("/api/orders/deliverytimes", (HttpRequest request, Store store) =>
        {
            lock (store)
            {
                var schedule = FindSchedule(store, request.Query["cityId"], request.Query["epsId"]);
                if (schedule == null)
                    return Results.Ok(new { Zones = new object[0] });
                var timeZones = store.DeliveryTimeZones.Where(t => schedule.TimeZones.Contains(t.Id)).ToList();
                return Results.Ok(new { Zones = DeliveryDays(DateTime.Today.AddDays(schedule.FromDay)).Take(schedule.Days).Select(d => Zone(d, timeZones)).ToList() });
            }
        });

        // ?cityId=&epsId=&maxDate=yyyy-MM-dd -> every delivery day from today + FromDay up to maxDate, each with all the
        // city's slots (the EPS must deliver in the city)
        secured.MapGet("/api/orders/customdeliverytimes", (HttpRequest request, Store store) =>
        {
            string cityId = request.Query["cityId"];
            lock (store)
            {
                var schedule = FindSchedule(store, cityId, request.Query["epsId"]);
                if (schedule == null || !DateTime.TryParseExact(request.Query["maxDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var maxDate))
                    return Results.Ok(new { Zones = new object[0] });
                var timeZones = store.DeliveryTimeZones.Where(t => t.Cities.Contains(cityId)).ToList();
                return Results.Ok(new { Zones = DeliveryDays(DateTime.Today.AddDays(schedule.FromDay)).TakeWhile(d => d <= maxDate).Select(d => Zone(d, timeZones)).ToList() });
            }
        });
    }

    static DeliverySchedule FindSchedule(Store store, string cityId, string epsId) =>
        store.DeliverySchedules.FirstOrDefault(s => s.CityId == cityId && s.EpsId == epsId);

    static IEnumerable<DateTime> DeliveryDays(DateTime from)
    {
        for (var day = from; ; day = day.AddDays(1))
            if (day.DayOfWeek != DayOfWeek.Sunday)
                yield return day;
    }

    // A day with the JSON names of the app's ZoneModel and TimeZonesModel
    static object Zone(DateTime day, List<DeliveryTimeZone> timeZones) => new
    {
        date = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        timeZones = timeZones.Select(t => new { id = t.Id, timeZone = t.TimeZone }).ToList()
    };
}
