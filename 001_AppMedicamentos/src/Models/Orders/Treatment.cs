/*
 * Maps one treatment line of an order from JSON, covering identifiers, product, quantity, monetary
 * values, dose, expiry, preauthorization and status.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace AppMedicamentos.Models.Orders
{
    public class Treatment
    {
        [JsonProperty(PropertyName = "idSubscriptionManager")]
        public string IdSubscriptionManager { get; set; }
        [JsonProperty(PropertyName = "order")]
        public string Order { get; set; }
        [JsonProperty(PropertyName = "deliveryNumber")]
        public string DeliveryNumber { get; set; }
        /// <summary>
        /// Product and Dose are nested objects that are deserialized along with the treatment.
        /// </summary>
        [JsonProperty(PropertyName = "product")]
        public Product Product { get; set; }
        /// <summary>
        /// Quantity is a double, while value, payment value and percentage are strings, so sums
        /// over those fields must parse them first.
        /// </summary>
        [JsonProperty(PropertyName = "quantity")]
        public double Quantity { get; set; }
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
        [JsonProperty(PropertyName = "paymentValue")]
        public string PaymentValue { get; set; }
        [JsonProperty(PropertyName = "paymentPercentage")]
        public string PaymentPercentage { get; set; }
        [JsonProperty(PropertyName = "dose")]
        public Dose Dose { get; set; }
        [JsonProperty(PropertyName = "expirationDate")]
        public string ExpirationDate { get; set; }
        [JsonProperty(PropertyName = "preauthorization")]
        public string Preauthorization { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
    }
}
