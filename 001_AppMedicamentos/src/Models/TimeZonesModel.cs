/*
 * Binds an id and a "timeZone" string from JSON to IdTimeZone and Schedulers.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models
{
    public class TimeZonesModel
    {
        [JsonProperty(PropertyName = "id")]
        public int IdTimeZone { get; set; }

        [JsonProperty(PropertyName = "timeZone")]
        public string Schedulers { get; set; }

       
    }
}
