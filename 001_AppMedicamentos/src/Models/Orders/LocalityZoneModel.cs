/*
 * Maps a zone record from JSON, where the key city fills CodeCity and the key name fills NameZone.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace AppMedicamentos.Models.Orders
{
    public class LocalityZoneModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string CodeCity { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string NameZone { get; set; }
    }
}
