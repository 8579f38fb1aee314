/*
 * Newtonsoft.Json binding for an electronic prescription order. Each JsonProperty attribute ties a
 * PascalCase property to its camelCase JSON key, so renaming a property leaves the wire format
 * unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace AppMedicamentos.Models.Orders
{
    public class ElectronicFormulaOrderModel
    {
        [JsonProperty(PropertyName = "number")]
        public string Number { get; set; }

        [JsonProperty(PropertyName = "mipres")]
        public string Mipres { get; set; }

        [JsonProperty(PropertyName = "dateService")]
        public string DateService { get; set; }

        /// <summary>
        /// Status is kept as a string here, unlike the object-typed Status in
        /// ElectronicFormulaModel.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "treatment")]
        public List<Treatment> Treatment { get; set; }

        [JsonProperty(PropertyName = "dispensation")]
        public Dispensation Dispensation { get; set; }

        [JsonProperty(PropertyName = "authorization")]
        public string Authorization { get; set; }
    }
}
