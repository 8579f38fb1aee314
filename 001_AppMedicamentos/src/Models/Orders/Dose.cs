/*
 * Describes how much of a product to take, how often and for how long, mapping camelCase JSON keys
 * onto properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace AppMedicamentos.Models.Orders
{
    public class Dose
    {
        /// <summary>
        /// Quantity is the only numeric field; the period and duration quantities are strings, so
        /// arithmetic on them needs parsing first.
        /// </summary>
        [JsonProperty(PropertyName = "quantity")]
        public double Quantity { get; set; }
        [JsonProperty(PropertyName = "unitCode")]
        public string UnitCode { get; set; }
        [JsonProperty(PropertyName = "unitName")]
        public string UnitName { get; set; }
        [JsonProperty(PropertyName = "periodQuantity")]
        public string PeriodQuantity { get; set; }
		[JsonProperty(PropertyName = "periodCode")]
		public string PeriodCode { get; set; }
		[JsonProperty(PropertyName = "periodName")]
		public string PeriodName { get; set; }
		[JsonProperty(PropertyName = "durationQuantity")]
        public string DurationQuantity { get; set; }
        [JsonProperty(PropertyName = "durationCode")]
        public string DurationCode { get; set; }
		[JsonProperty(PropertyName = "durationName")]
		public string DurationName { get; set; }
		[JsonProperty(PropertyName = "specialIndications")]
        public string SpecialIndications { get; set; }
    }
}
