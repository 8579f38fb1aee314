// Stand-in for the pharmacy's backend: the in-memory store behind every answer, seeded from data.json.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AppMedicamentos.Server;

public partial class Store
{
    // Seeded from data.json
    public List<ServiceAccount> ServiceAccounts { get; set; } = new();
    public List<IdentificationType> IdentificationTypes { get; set; } = new();
    public List<Parameter> Parameters { get; set; } = new();
    public Dictionary<string, string> Messages { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<Patient> Patients { get; set; } = new();

    // Issued at run time
    [JsonIgnore] public ConcurrentDictionary<string, DateTime> Tokens { get; } = new();
    [JsonIgnore] public ConcurrentDictionary<string, string> Sessions { get; } = new(); // session token id -> user name
    [JsonIgnore] public List<LogEntry> Logs { get; } = new();

    public static Store Load(string path) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });

    public string IssueToken()
    {
        var token = NewToken();
        Tokens[token] = DateTime.Now;
        return token;
    }

    public string OpenSession(string userName)
    {
        var tokenId = NewToken();
        Sessions[tokenId] = userName;
        return tokenId;
    }

    static string NewToken() => Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

    public User FindUser(string userName) => Users.FirstOrDefault(u => u.UserName == userName);

    public Patient FindPatient(string type, string identification) =>
        Patients.FirstOrDefault(p => p.TypeIdentification == type && p.Identification == identification);
}

public record ServiceAccount(string UserName, string Password);

// Numeric id (in user names) and code (everywhere else) of a document type
public record IdentificationType(string Id, string Code);

public class Parameter
{
    [JsonPropertyName("id")] public string Id { get; set; }
    [JsonPropertyName("paramKey")] public string Key { get; set; }
    [JsonPropertyName("paramValue")] public string Value { get; set; }
    [JsonPropertyName("active")] public string Active { get; set; }
}

// Identity user; UserName = "<identification>_<numeric type id>", IdentificationType = the type code
public class User
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string GivenName { get; set; }
    public string Surname { get; set; }
    public string IdentificationType { get; set; }
    public string Identification { get; set; }
    public string Email { get; set; }
    public string Birthdate { get; set; }
    public string Cellphone { get; set; }
}

// Patient, with the JSON names of the app's PatientModel
public class Patient
{
    [JsonPropertyName("id")] public long Id { get; set; }
    [JsonPropertyName("email")] public string Email { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; }
    [JsonPropertyName("surname")] public string Surname { get; set; }
    [JsonPropertyName("typeIdentification")] public string TypeIdentification { get; set; }
    [JsonPropertyName("identification")] public string Identification { get; set; }
    [JsonPropertyName("phone")] public string Phone { get; set; }
    [JsonPropertyName("channel")] public string Channel { get; set; }
    [JsonPropertyName("birthdate")] public string Birthdate { get; set; }
    [JsonPropertyName("createDate")] public DateTime? CreateDate { get; set; }
    [JsonPropertyName("updateDate")] public DateTime? UpdateDate { get; set; }
    [JsonPropertyName("smsNotification")] public string SmsNotification { get; set; }
    [JsonPropertyName("pushNotification")] public string PushNotification { get; set; }
    [JsonPropertyName("emailTurn")] public string EmailTurn { get; set; }
}

// A log the app posted (Services.Log): its Url and Messages, and the whole body as sent
public record LogEntry(DateTime Date, string Url, string Messages, string Body);
