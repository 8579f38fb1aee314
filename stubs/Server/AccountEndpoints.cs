// Stand-in for the pharmacy's backend: identity users (create, authenticate, session, get, update, logout)
// and patients (get, create, update, notification settings).
using System.Text.Json.Serialization;
using static AppMedicamentos.Server.ServerApp;

namespace AppMedicamentos.Server;

public static class AccountEndpoints
{
    // Body of a user create/update, with the JSON names of the app's UserCreateModel
    public class UserRequest
    {
        [JsonPropertyName("mail")] public string Email { get; set; }
        [JsonPropertyName("userpassword")] public string Password { get; set; }
        [JsonPropertyName("givenName")] public string GivenName { get; set; }
        [JsonPropertyName("surname")] public string Surname { get; set; }
        [JsonPropertyName("userIdType")] public string UserIdType { get; set; }
        [JsonPropertyName("userId")] public string UserId { get; set; }
        [JsonPropertyName("birtdate")] public string Birthdate { get; set; }
        [JsonPropertyName("telephoneNumber")] public string TelephoneNumber { get; set; }
    }

    // Body of the notification settings, with the JSON names of the app's NotificationsManageModel
    public class NotificationsRequest
    {
        [JsonPropertyName("identificationType")] public string IdentificationType { get; set; }
        [JsonPropertyName("identification")] public string Identification { get; set; }
        [JsonPropertyName("smsNotification")] public string SmsNotification { get; set; }
        [JsonPropertyName("pushNotification")] public string PushNotification { get; set; }
    }

    public static void Map(RouteGroupBuilder secured)
    {
        #region Users

        // x-username "<identification>_<numeric type id>", x-password -> a session token id (or a code other than 100)
        secured.MapGet("/api/identity/authenticate", (HttpRequest request, Store store) =>
        {
            lock (store)
            {
                var user = store.FindUser(request.Headers["x-username"]);
                if (user == null || user.Password != request.Headers["x-password"])
                    return Results.Ok(new { Result = Codes("401", "Usuario y/o contraseña no válidos"), Authenticate = (object)null });
                return Results.Ok(new { Result = Codes("100", "Autenticación exitosa"), Authenticate = new { TokenId = store.OpenSession(user.UserName) } });
            }
        });

        secured.MapGet("/api/identity/session", (HttpRequest request, Store store) =>
        {
            var user = SessionUser(store, request.Headers["x-tokenid"]);
            return user == null ? Unauthorized("Sesión no válida")
                : Results.Ok(new { Result = Codes("100", "Sesión activa"), UserSession = new { id = user.UserName } });
        });

        secured.MapGet("/api/identity/users/{id}", (string id, HttpRequest request, Store store) =>
        {
            var user = SessionUser(store, request.Headers["x-tokenid"]);
            return user == null || user.UserName != id ? Unauthorized("Sesión no válida para el usuario")
                : Results.Ok(new { Resultado = Codes("100", "Usuario encontrado"), Users = Shape(user) });
        });

        secured.MapPost("/api/identity/users", (UserRequest body, Store store) =>
        {
            lock (store)
            {
                var type = store.IdentificationTypes.FirstOrDefault(t => t.Id == body.UserIdType);
                if (type == null || string.IsNullOrEmpty(body.UserId) || string.IsNullOrEmpty(body.Password))
                    return Results.Ok(new { Resultado = Codes("400", "Datos del usuario incompletos"), Users = (object)null });
                var userName = body.UserId + "_" + body.UserIdType;
                if (store.FindUser(userName) != null)
                    return Results.Ok(new { Resultado = Codes("409", "El usuario ya existe"), Users = (object)null });
                var user = new User
                {
                    UserName = userName, Password = body.Password, GivenName = body.GivenName, Surname = body.Surname,
                    IdentificationType = type.Code, Identification = body.UserId, Email = body.Email,
                    Birthdate = body.Birthdate, Cellphone = body.TelephoneNumber
                };
                store.Users.Add(user);
                return Results.Ok(new { Resultado = Codes("100", "Usuario creado"), Users = Shape(user) });
            }
        });

        secured.MapPut("/api/identity/users/{id}", (string id, UserRequest body, HttpRequest request, Store store) =>
        {
            lock (store)
            {
                var user = SessionUser(store, request.Headers["iplanetDirectoryPro"]);
                if (user == null || user.UserName != id)
                    return Unauthorized("Sesión no válida para el usuario");
                user.Email = body.Email ?? user.Email;
                user.Cellphone = body.TelephoneNumber ?? user.Cellphone;
                user.GivenName = body.GivenName ?? user.GivenName;
                user.Surname = body.Surname ?? user.Surname;
                user.Password = body.Password ?? user.Password;
                user.Birthdate = body.Birthdate ?? user.Birthdate;
                return Results.Ok(new { Resultado = Codes("100", "Usuario actualizado"), Users = Shape(user) });
            }
        });

        secured.MapDelete("/api/identity/logout", (HttpRequest request, Store store) =>
            store.Sessions.TryRemove(request.Headers["iplanetDirectoryPro"].ToString(), out _)
                ? Results.Ok(new { Result = Codes("100", "Sesión cerrada") })
                : Unauthorized("Sesión no válida"));

        #endregion

        #region Patients

        // "Not found" is a 2xx with code 404 in Results
        secured.MapGet("/api/patients/patient", (HttpRequest request, Store store) =>
        {
            lock (store)
            {
                var patient = store.FindPatient(request.Query["typeIdentification"], request.Query["identification"]);
                return patient == null
                    ? Results.Ok(new { Results = Codes("404", "Paciente no encontrado"), Patients = new Patient[0] })
                    : Results.Ok(new { Results = Codes("100", "Paciente encontrado"), Patients = new[] { patient } });
            }
        });

        secured.MapPost("/api/patients/patient", (Patient body, Store store) =>
        {
            lock (store)
            {
                if (string.IsNullOrEmpty(body.TypeIdentification) || string.IsNullOrEmpty(body.Identification))
                    return Results.Ok(Resultado("400", "Tipo y número de documento requeridos"));
                var existing = store.FindPatient(body.TypeIdentification, body.Identification);
                if (existing != null)
                    return Results.Ok(Resultado("409", "El paciente ya existe", existing.Id.ToString()));
                body.Id = store.Patients.Select(p => p.Id).DefaultIfEmpty(0).Max() + 1;
                body.CreateDate = DateTime.Now;
                body.UpdateDate = null;
                body.SmsNotification ??= "1";
                body.PushNotification ??= "1";
                store.Patients.Add(body);
                return Results.Ok(Resultado("100", "Paciente creado", body.Id.ToString()));
            }
        });

        secured.MapPut("/api/patients/patient", (Patient body, Store store) =>
        {
            lock (store)
            {
                var patient = store.FindPatient(body.TypeIdentification, body.Identification);
                if (patient == null)
                    return Results.Ok(Resultado("404", "Paciente no encontrado"));
                patient.Email = body.Email ?? patient.Email;
                patient.Name = body.Name ?? patient.Name;
                patient.Surname = body.Surname ?? patient.Surname;
                patient.Phone = body.Phone ?? patient.Phone;
                patient.Channel = body.Channel ?? patient.Channel;
                patient.Birthdate = body.Birthdate ?? patient.Birthdate;
                patient.EmailTurn = body.EmailTurn ?? patient.EmailTurn;
                patient.SmsNotification = body.SmsNotification ?? patient.SmsNotification;
                patient.PushNotification = body.PushNotification ?? patient.PushNotification;
                patient.UpdateDate = DateTime.Now;
                return Results.Ok(Resultado("100", "Paciente actualizado", patient.Id.ToString()));
            }
        });

        secured.MapPut("/api/patients/notifications", (NotificationsRequest body, Store store) =>
        {
            lock (store)
            {
                var patient = store.FindPatient(body.IdentificationType, body.Identification);
                if (patient == null)
                    return Results.Ok(new { Result = new { code = "404", description = "Paciente no encontrado" } });
                patient.SmsNotification = body.SmsNotification ?? patient.SmsNotification;
                patient.PushNotification = body.PushNotification ?? patient.PushNotification;
                patient.UpdateDate = DateTime.Now;
                return Results.Ok(new { Result = new { code = "100", description = "Notificaciones actualizadas" } });
            }
        });

        #endregion
    }

    static User SessionUser(Store store, string tokenId)
    {
        lock (store)
            return tokenId != null && store.Sessions.TryGetValue(tokenId, out var userName) ? store.FindUser(userName) : null;
    }

    // A user with the JSON names of the app's UserModel (tipoDocumento = the type code)
    static object Shape(User u) => new
    {
        nombreUsuario = u.UserName,
        nombres = u.GivenName,
        apellidos = u.Surname,
        tipoDocumento = u.IdentificationType,
        numeroDocumento = u.Identification,
        correo = u.Email,
        fechaNacimiento = u.Birthdate,
        numeroCelular = u.Cellphone
    };
}
