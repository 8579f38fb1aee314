// Stand-in for the pharmacy's backend: turns (offices by distance, create, active turns by e-mail, cancel).
using System.Globalization;
using System.Text.Json.Nodes;
using static AppMedicamentos.Server.ServerApp;

namespace AppMedicamentos.Server;

public static class TurnEndpoints
{
    // Body of a turn cancel, with the JSON names of the app's TurnCancelModel
    public record CancelRequest(int turnoId, int motivoId, int entidadId);

    public static void Map(RouteGroupBuilder secured)
    {
        // Offices of the entity serving the EPS in the city, nearest first when the position is known
        secured.MapGet("/api/turns/offices", (HttpRequest request, Store store) =>
        {
            var q = request.Query;
            var hasGps = string.Equals(q["hasGps"], "True", StringComparison.OrdinalIgnoreCase);
            double.TryParse(q["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude);
            double.TryParse(q["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude);
            lock (store)
            {
                var offices = store.TurnOffices
                    .Where(o => o.EntityId.ToString() == q["entityId"] && o.CityId == q["cityId"] && o.EpsIds.Contains(q["epsId"].ToString()))
                    .Select(o => (office: o, km: hasGps ? Math.Round(LocationEndpoints.DistanceKm(latitude, longitude, o.Latitude, o.Longitude), 2) : 0))
                    .OrderBy(x => x.km).ThenBy(x => x.office.Name)
                    .Select(x => OfficeShape(x.office, x.km, store)).ToList();
                return Results.Ok(new { Offices = offices });
            }
        });

        // A new turn for the user at the office: code 100, or 101 (the user has the most turns waiting allowed),
        // 102 (the office is closed now), 103 (the office has no more turns); answers the office's waiting turns
        // (the first is the next to be attended, the last the new one)
        secured.MapPost("/api/turns/create", async (HttpRequest request, Store store) =>
        {
            JsonNode body;
            try { body = await JsonNode.ParseAsync(request.Body); }
            catch (System.Text.Json.JsonException) { return Results.BadRequest(); }
            int officeId = (int?)body?["sala"]?["oficina"]?["id"] ?? 0, entityId = (int?)body?["entidad"]?["id"] ?? 0;
            var user = body?["usuario"];
            string email = (string)user?["correo"];
            lock (store)
            {
                var office = store.TurnOffices.FirstOrDefault(o => o.Id == officeId && o.EntityId == entityId);
                if (office == null)
                    return Answer("404", "No existe la oficina", null);
                if (string.IsNullOrWhiteSpace(email))
                    return Answer("400", "El correo del usuario es obligatorio", null);
                if (store.Turns.Count(t => t.EntityId == entityId && t.Status == TurnStatus.Waiting && SameEmail(t.Email, email)) >= store.MaxActiveTurns)
                    return Answer("101", "El usuario tiene el máximo de turnos activos", null);
                if (!office.IsOpen(Store.NowInColombia()))
                    return Answer("102", "La oficina no atiende en este horario", null);
                if (Waiting(store, office).Count >= office.TurnsLimit)
                    return Answer("103", "La oficina no tiene turnos disponibles", null);
                var sequence = store.Turns.Where(t => t.OfficeId == office.Id).Select(t => t.Sequence).DefaultIfEmpty(0).Max() + 1;
                store.Turns.Add(new Turn
                {
                    Id = store.Turns.Select(t => t.Id).DefaultIfEmpty(0).Max() + 1,
                    Number = office.TurnPrefix + sequence.ToString("D3"),
                    Sequence = sequence,
                    OfficeId = office.Id,
                    ServiceId = office.ServiceId,
                    EntityId = entityId,
                    Email = email,
                    GivenName = (string)user?["nombres"],
                    Surname = (string)user?["apellidos"],
                    CreationDate = DateTime.Now,
                    Status = TurnStatus.Waiting
                });
                return Answer("100", "Turno creado", Waiting(store, office).Select(t => TurnShape(t, store)).ToList());
            }
        });

        // The e-mail's waiting turns (all=True: every turn), newest first
        secured.MapGet("/api/turns/actives", (HttpRequest request, Store store) =>
        {
            var q = request.Query;
            var all = string.Equals(q["all"], "True", StringComparison.OrdinalIgnoreCase);
            lock (store)
            {
                var turns = store.Turns
                    .Where(t => t.EntityId.ToString() == q["entityId"] && SameEmail(t.Email, q["email"]) && (all || t.Status == TurnStatus.Waiting))
                    .OrderByDescending(t => t.CreationDate).Select(t => TurnShape(t, store)).ToList();
                return turns.Count == 0 ? Answer("404", "No se encontraron turnos activos", turns) : Answer("100", "Turnos encontrados", turns);
            }
        });

        secured.MapPost("/api/turns/cancel", (CancelRequest body, Store store) =>
        {
            lock (store)
            {
                var turn = store.Turns.FirstOrDefault(t => t.Id == body.turnoId && t.EntityId == body.entidadId);
                if (turn == null)
                    return Answer("404", "No existe el turno", null);
                if (turn.Status != TurnStatus.Waiting)
                    return Answer("409", $"El turno {turn.Number} ya no está en espera", null);
                turn.Status = TurnStatus.Cancelled;
                turn.CancelMotive = body.motivoId;
                return Answer("100", "Turno cancelado", null);
            }
        });
    }

    static IResult Answer(string code, string description, IEnumerable<object> turns) =>
        Results.Ok(new { Result = Codes(code, description), TurnsActives = turns ?? new object[0] });

    static bool SameEmail(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    static List<Turn> Waiting(Store store, TurnOffice office) =>
        store.Turns.Where(t => t.OfficeId == office.Id && t.Status == TurnStatus.Waiting).OrderBy(t => t.Sequence).ToList();

    // Service of the office with its waiting turns and the wait they make (minutes)
    static object ServiceShape(TurnOffice o, Store store)
    {
        var waiting = Waiting(store, o).Count;
        return new { id = o.ServiceId, nombre = o.ServiceName, descripcion = o.ServiceName, tiempoPromedioEspera = waiting * o.MinutesPerTurn, turnosEspera = waiting };
    }

    // An office as the app's OfficesTurnModel reads it ("entidad" is a string there)
    static object OfficeShape(TurnOffice o, double km, Store store) => new
    {
        ciudad = new { Name = o.CityName },
        servicio = new[] { ServiceShape(o, store) },
        coordenadaGeografica = new { latitud = o.Latitude, longitud = o.Longitude, distanciaKm = km },
        direccion = o.Address,
        entidad = o.EntityName,
        horarioAtencion = o.Schedule,
        id = o.Id,
        limiteTurnos = o.TurnsLimit,
        nombre = o.Name,
        telefonoFijo = o.Phone
    };

    // A turn as the app's TurnActivesModel reads it
    static object TurnShape(Turn t, Store store)
    {
        var o = store.TurnOffices.First(x => x.Id == t.OfficeId);
        return new Dictionary<string, object>
        {
            ["sala"] = new { id = o.Id, nombre = o.ServiceName, oficina = new { id = o.Id, nombre = o.Name, direccion = o.Address, coordenadaGeografica = new { latitud = o.Latitude, longitud = o.Longitude, distanciaKm = 0 }, limiteTurnos = o.TurnsLimit } },
            ["turnoDigiturno"] = new Dictionary<string, object> { ["id"] = t.Id, ["secuencia"] = t.Sequence },
            ["servicio"] = ServiceShape(o, store),
            ["entidad"] = new { id = t.EntityId, nombre = o.EntityName, implementarModeloAutenticacion = false, icono = (string)null, idGrupoEmpresarial = 0, distanciaMinimaCreacionTurno = 0 },
            ["notificaciones"] = new object[0],
            ["estadoActual"] = t.Status,
            ["fechaCreacion"] = t.CreationDate.ToString("yyyy-MM-ddTHH:mm:ss"),
            ["fechaCreacionString"] = t.CreationDate.ToString("dd/MM/yyyy hh:mm tt", CultureInfo.InvariantCulture),
            ["notificar"] = true,
            ["numero"] = t.Number,
            ["ver"] = true
        };
    }
}
