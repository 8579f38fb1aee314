/*
 * Maps one product from JSON through explicit JsonProperty keys. All values are strings except
 * NumbeDeliveries, an int bound to the key "numbeDeliveries", which reads as 0 when the key is
 * absent.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models.Orders
{
    public class Product
    {
        [JsonProperty(PropertyName = "mapis")]
        public string Mapis { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "cum")]
        public string CUM { get; set; }

        [JsonProperty(PropertyName = "typeTechnology")]
        public string TypeTechnology { get; set; }

        [JsonProperty(PropertyName = "technologyCode")]
        public string TechnologyCode { get; set; }

        [JsonProperty(PropertyName = "concentration")]
        public string Concentration { get; set; }

        [JsonProperty(PropertyName = "numbeDeliveries")]
        public int NumbeDeliveries { get; set; }
    }
}
