// Stand-in for the pharmacy's backend: the store's places (departments, cities, EPS, zones, drugstores, coverage),
// addresses, delivery slots, electronic formulas and vulnerable patients, seeded from data.json.
using System.Text.Json.Nodes;

namespace AppMedicamentos.Server;

public partial class Store
{
    // Seeded from data.json
    public List<State> States { get; set; } = new();
    public List<City> Cities { get; set; } = new();
    public List<EpsEntry> Eps { get; set; } = new();
    public List<LocalityZone> LocalityZones { get; set; } = new();
    public List<Pharmacy> Pharmacies { get; set; } = new();
    public List<string> CoveredCities { get; set; } = new(); // DANE codes with home delivery
    public List<AddressEntry> Addresses { get; set; } = new();
    public List<DeliveryTimeZone> DeliveryTimeZones { get; set; } = new();
    public List<DeliverySchedule> DeliverySchedules { get; set; } = new();
    public List<ElectronicFormula> ElectronicFormulas { get; set; } = new();
    public List<PatientDocument> VulnerablePatients { get; set; } = new();

    public City FindCity(string id) => Cities.FirstOrDefault(c => c.Id == id);

    public State FindState(string id) => States.FirstOrDefault(s => s.Id == id);
}

public record State(string Id, string Name);

// A city of a department; Filters: "1" = offered for orders/addresses, "2" = offered for turns
public record City(string Id, string StateId, string Name, string DaneCode, List<string> Filters);

// An EPS, the cities it serves and the flows it is offered in ("1" orders, "2" turns)
public record EpsEntry(string IdEps, string EpsName, string HasPharmacy, string ApplyElectronicFormula, List<string> Cities, List<string> Filters);

public record LocalityZone(string Id, string City, string Name);

// A drugstore of a zone, at its coordinates (decimal degrees)
public record Pharmacy(string Id, string Zone, string Name, string Address, double Latitude, double Longitude);

// An address, with the JSON names of the app's AddressModel; Available "1" = the patient's own, "0" = a drugstore's
public class AddressEntry
{
    public string IdAddress { get; set; }
    public string Address { get; set; }
    public string AddressName { get; set; }
    public string Comments { get; set; }
    public string IdCity { get; set; }
    public string IdentificationType { get; set; }
    public string Identification { get; set; }
    public string Channel { get; set; }
    public string Available { get; set; }
    public string Pharmacy { get; set; }
}

// A delivery time slot (franja) and the cities it is offered in
public record DeliveryTimeZone(int Id, string TimeZone, List<string> Cities);

// Standard delivery of an EPS in a city: Days delivery days (no Sundays) from today + FromDay, in the given slots
public record DeliverySchedule(string CityId, string EpsId, int FromDay, int Days, List<int> TimeZones);

// An electronic formula (MIPRES) of a patient with an EPS, served HoursAgo hours ago; Formula in the app's JSON shape
public record ElectronicFormula(string TypeIdentification, string Identification, string EpsId, int HoursAgo, JsonObject Formula);

public record PatientDocument(string TypeIdentification, string Identification);
