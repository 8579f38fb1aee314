/*
 * Groups order view models under one label, reading the JSON keys group and orders into a list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using AppMedicamentos.ViewModels;
using System.Collections.Generic;

namespace AppMedicamentos.Models.Orders
{
    public class OrderGroup
    {
        [JsonProperty(PropertyName = "group")]
        public string Group { get; set; }

        [JsonProperty(PropertyName = "orders")]
        public List<OrderStatusItemViewModel> Orders { get; set; }
    }
}
