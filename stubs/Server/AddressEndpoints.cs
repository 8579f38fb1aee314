// Stand-in for the pharmacy's backend: a patient's addresses (own ones, and the drugstores where they pick up orders):
// list, create with a new numeric id, update, delete.
using static AppMedicamentos.Server.ServerApp;

namespace AppMedicamentos.Server;

public static class AddressEndpoints
{
    // Body of an address create/update, with the JSON names of the app's AddressModel
    public class AddressRequest : AddressEntry
    {
        public string Id { get; set; }
    }

    public static void Map(RouteGroupBuilder secured)
    {
        // ?typeIdentification=&identification=&pharmacyId=&available=[&cityId=] -> the patient's addresses, newest first
        // (an empty pharmacyId or cityId does not filter)
        secured.MapGet("/api/addresses/history", (HttpRequest request, Store store) =>
        {
            string type = request.Query["typeIdentification"], identification = request.Query["identification"],
                pharmacyId = request.Query["pharmacyId"], available = request.Query["available"], cityId = request.Query["cityId"];
            lock (store)
                return Results.Ok(new
                {
                    Address = store.Addresses
                        .Where(a => a.IdentificationType == type && a.Identification == identification
                            && (string.IsNullOrEmpty(pharmacyId) || a.Pharmacy == pharmacyId)
                            && (string.IsNullOrEmpty(available) || a.Available == available)
                            && (string.IsNullOrEmpty(cityId) || a.IdCity == cityId))
                        .OrderByDescending(a => long.Parse(a.IdAddress))
                        .Select(a => Shape(store, a)).ToList()
                });
        });

        // The new address echoed back with its new numeric id (IdAddress)
        secured.MapPost("/api/addresses/address", (AddressRequest body, Store store) =>
        {
            lock (store)
            {
                if (string.IsNullOrEmpty(body.IdentificationType) || string.IsNullOrEmpty(body.Identification)
                    || string.IsNullOrWhiteSpace(body.Address) || store.FindCity(body.IdCity) == null)
                    return Results.BadRequest(new { IsSuccess = false, Message = "Documento, dirección y ciudad requeridos" });
                var address = new AddressEntry
                {
                    IdAddress = (store.Addresses.Select(a => long.Parse(a.IdAddress)).DefaultIfEmpty(0).Max() + 1).ToString(),
                    Address = body.Address, AddressName = body.AddressName, Comments = body.Comments, IdCity = body.IdCity,
                    IdentificationType = body.IdentificationType, Identification = body.Identification,
                    Channel = body.Channel, Available = body.Available ?? "1",
                    Pharmacy = string.IsNullOrEmpty(body.Pharmacy) ? null : body.Pharmacy
                };
                store.Addresses.Add(address);
                return Results.Ok(Shape(store, address));
            }
        });

        // Name, address and comments of an address (by Id, else IdAddress); "not found" is a 2xx with code 404
        secured.MapPut("/api/patients/address", (AddressRequest body, Store store) =>
        {
            lock (store)
            {
                var id = string.IsNullOrEmpty(body.Id) ? body.IdAddress : body.Id;
                var address = store.Addresses.FirstOrDefault(a => a.IdAddress == id);
                if (address == null)
                    return Results.Ok(Resultado("404", "Dirección no encontrada", id));
                address.Address = body.Address ?? address.Address;
                address.AddressName = body.AddressName ?? address.AddressName;
                address.Comments = body.Comments ?? address.Comments;
                address.Channel = body.Channel ?? address.Channel;
                return Results.Ok(Resultado("100", "Dirección actualizada", id));
            }
        });

        // "Not found" is a 2xx with code 404 in Result
        secured.MapDelete("/api/addresses/address/{id}", (string id, Store store) =>
        {
            lock (store)
                return store.Addresses.RemoveAll(a => a.IdAddress == id) > 0
                    ? Results.Ok(new { Result = new { code = "100", description = "Dirección eliminada" } })
                    : Results.Ok(new { Result = new { code = "404", description = "Dirección no encontrada" } });
        });
    }

    // An address with the JSON names of the app's AddressModel, its city and department by name
    static object Shape(Store store, AddressEntry a)
    {
        var city = store.FindCity(a.IdCity);
        var state = city == null ? null : store.FindState(city.StateId);
        return new
        {
            Id = a.IdAddress,
            a.IdAddress,
            a.Address,
            a.AddressName,
            a.Comments,
            a.IdCity,
            CityName = city?.Name,
            DepartmentId = state?.Id,
            DepartmentName = state?.Name,
            a.IdentificationType,
            a.Identification,
            a.Channel,
            a.Available,
            a.Pharmacy
        };
    }
}
