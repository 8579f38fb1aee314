// Stand-in for the pharmacy's backend: the store's orders (with their files), patient notifications and turns.
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace AppMedicamentos.Server;

public partial class Store
{
    // Seeded from data.json, then what the app creates
    public List<Order> Orders { get; set; } = new();
    public List<PatientNotification> Notifications { get; set; } = new();
    public List<TurnOffice> TurnOffices { get; set; } = new();
    public List<Turn> Turns { get; set; } = new();

    // Turns a user (by e-mail) may have waiting at once
    public int MaxActiveTurns { get; set; } = 2;

    public Order FindOrder(string id) => Orders.FirstOrDefault(o => o.Id.ToString() == id);

    public long NewOrderId() => Orders.Select(o => o.Id).DefaultIfEmpty(0).Max() + 1;

    // A new order: its number, the names of its city, EPS, address, drugstore and time slot, and "to process"
    public Order AddOrder(Order order)
    {
        order.Id = NewOrderId();
        order.Phone = FindPatient(order.IdentificationType, order.Identification)?.Phone;
        order.CreationDate = DateTime.Now;
        order.Status = OrderStatus.ToProcess;
        NameOrderPlaces(order);
        Orders.Add(order);
        return order;
    }

    // The order's place names from the store's places (a drugstore pick-up shows the drugstore's address)
    void NameOrderPlaces(Order order)
    {
        var pharmacy = Pharmacies.FirstOrDefault(p => p.Id == order.IdPharmacy);
        var address = Addresses.FirstOrDefault(a => a.IdAddress == order.IdAddress);
        order.City = FindCity(order.IdCity)?.Name;
        order.Eps = Eps.FirstOrDefault(e => e.IdEps == order.IdEps)?.EpsName;
        order.Pharmacy = pharmacy?.Name;
        order.Address = address?.Address ?? pharmacy?.Address;
        order.AddressName = address?.AddressName ?? pharmacy?.Name;
        order.TimeZone = DeliveryTimeZones.FirstOrDefault(z => z.Id.ToString() == order.IdFranja)?.TimeZone;
    }

    // Colombia has no daylight saving: its time is UTC-5
    public static DateTime NowInColombia() => DateTime.UtcNow.AddHours(-5);
}

// Order status names, as the app shows and groups them ("Entregado", "Cancelado", anything else = in process)
public static class OrderStatus
{
    public const string ToProcess = "Por tratar";
    public const string OnItsWay = "En camino";
    public const string Delivered = "Entregado";
    public const string Cancelled = "Cancelado";
    public const string InProcessGroup = "En proceso";
}

public class Order
{
    public long Id { get; set; }
    // The patient the order is for, and the user who made it ("<identification>_<type code>")
    public string IdentificationType { get; set; }
    public string Identification { get; set; }
    public string UsrCreation { get; set; }
    public string Channel { get; set; }
    public string Phone { get; set; }
    public string IdCity { get; set; }
    public string City { get; set; }
    public string IdEps { get; set; }
    public string Eps { get; set; }
    public string IdAddress { get; set; }
    public string Address { get; set; }
    public string AddressName { get; set; }
    // Drugstore where it is picked up (null = home delivery)
    public string IdPharmacy { get; set; }
    public string Pharmacy { get; set; }
    public string DeliveryDate { get; set; } // yyyy-MM-dd
    public string IdFranja { get; set; }
    public string TimeZone { get; set; }
    public DateTime CreationDate { get; set; }
    public string Status { get; set; }
    public string Comments { get; set; }
    // Why it was cancelled (non-empty = cancelled)
    public string CommentsOrder { get; set; }
    public string Qualification { get; set; }
    public string CommentQualification { get; set; }
    public string UserUpdate { get; set; }
    public DateTime? UpdateDate { get; set; }
    public List<OrderFile> Files { get; set; } = new();
    // Electronic formulas, kept as the app sent them (its ElectronicFormulaOrderModel)
    public JsonArray Formulas { get; set; }
    // Delivery on its way: transporter and its last position
    public string TransporterName { get; set; }
    public string TelephoneNumber { get; set; }
    public string AverageToDeliveryTime { get; set; }
    public string TrackingAddress { get; set; }
    public double? TransporterLatitude { get; set; }
    public double? TransporterLongitude { get; set; }
}

// A file sent with an order (photo or pdf of the prescription); Content is base64 in data.json
public class OrderFile
{
    public string Name { get; set; }
    public string ContentType { get; set; }
    public byte[] Content { get; set; }
}

// A notification sent to a patient, with the JSON names of the app's NotificationModel
public class PatientNotification
{
    [JsonPropertyName("id")] public string Id { get; set; }
    [JsonPropertyName("patientIdentification")] public string PatientIdentification { get; set; }
    [JsonPropertyName("patientIdentificationType")] public string PatientIdentificationType { get; set; }
    [JsonPropertyName("sendDate")] public string SendDate { get; set; } // yyyy-MM-dd HH:mm:ss
    [JsonPropertyName("message")] public string Message { get; set; }
    [JsonIgnore] public string OrderId { get; set; }
    [JsonIgnore] public string Status { get; set; }
    [JsonIgnore] public string Phone { get; set; } // the cellphone the notice (SMS) goes to
}

// An office where turns are given: entity, city, EPS it serves, position, service and hours (Colombian time)
public class TurnOffice
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; }
    public string Schedule { get; set; }
    public int EntityId { get; set; }
    public string EntityName { get; set; }
    public string CityId { get; set; }
    public string CityName { get; set; }
    public List<string> EpsIds { get; set; } = new();
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public int TurnsLimit { get; set; }
    public int ServiceId { get; set; }
    public string ServiceName { get; set; }
    public int MinutesPerTurn { get; set; }
    public string TurnPrefix { get; set; }
    // Days open (0 = Sunday … 6 = Saturday) and hours "HH:mm"
    public List<int> Days { get; set; } = new();
    public string Opens { get; set; }
    public string Closes { get; set; }

    public bool IsOpen(DateTime colombianTime)
    {
        var time = colombianTime.ToString("HH:mm");
        return Days.Contains((int)colombianTime.DayOfWeek) && string.CompareOrdinal(time, Opens) >= 0 && string.CompareOrdinal(time, Closes) < 0;
    }
}

public static class TurnStatus
{
    public const string Waiting = "En espera";
    public const string Cancelled = "Cancelado";
    public const string Attended = "Atendido";
}

public class Turn
{
    public int Id { get; set; }
    public string Number { get; set; }
    public int Sequence { get; set; }
    public int OfficeId { get; set; }
    public int ServiceId { get; set; }
    public int EntityId { get; set; }
    public string Email { get; set; }
    public string GivenName { get; set; }
    public string Surname { get; set; }
    public DateTime CreationDate { get; set; }
    public string Status { get; set; }
    public int? CancelMotive { get; set; }
}
