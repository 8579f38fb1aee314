/*
 * Holds one drugstore entry as it is read from or written to JSON through Newtonsoft.Json, with
 * every value kept as a string, including the coordinates and the distance. Eight properties are
 * tied to fixed JSON keys by JsonProperty, with "address" feeding AddressDrugstore. The rest
 * either use their own C# names or, like DistanceWithUnit, are only computed for display.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models.Orders
{
    public class DrugstoreItemModel
    {
        string id;
        string zone;
        string name;
        string longitude;
        string latitude;
        string distance;
        string units;
        string addressDrugstore;
        string schedulerDrugstore;

        [JsonProperty(PropertyName = "id")]
        public string Id { get => id; set => id = value; }

        [JsonProperty(PropertyName = "zone")]
        public string Zone { get => zone; set => zone = value; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get => name; set => name = value; }

        [JsonProperty(PropertyName = "longitude")]
        public string Longitude { get => longitude; set => longitude = value; }

        [JsonProperty(PropertyName = "latitude")]
        public string Latitude { get => latitude; set => latitude = value; }

        [JsonProperty(PropertyName = "distance")]
        public string Distance { get => distance; set => distance = value; }

        [JsonProperty(PropertyName = "units")]
        public string Units { get => units; set => units = value; }

        [JsonProperty(PropertyName = "address")]
        public string AddressDrugstore { get => addressDrugstore; set => addressDrugstore = value; }

        /// <summary>
        /// No JsonProperty here, so Newtonsoft writes this and AddressId under their C# names.
        /// </summary>
        public string SchedulerDrugstore { get => schedulerDrugstore; set => schedulerDrugstore = value; }
        /// <summary>
        /// Read-only and rebuilt on each get from the backing fields: distance "2.5" with units
        /// "km" gives "A 2.5 km", and null parts become empty text.
        /// </summary>
        public string DistanceWithUnit { get => "A " + distance + " " + units; }
        public string AddressId { get; set; }
    }
}
