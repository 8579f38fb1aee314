/*
 * Shapes for choosing a delivery date: each item pairs a date string with its available time-zone
 * entries, and the first class has no members.
 */
using AppMedicamentos.Helpers;
using System.Collections.ObjectModel;

namespace AppMedicamentos.Models.Orders
{
    using Newtonsoft.Json;
    using System.Collections.ObjectModel;

    public class OrderWhenReceiveModel
    {
        public OrderWhenReceiveModel() { }
    }

    public class OrderWhenReceiveModelItem
    {
        [JsonProperty(PropertyName = "DateToDeliver")]
        public string DateToDeliver { get; set; }
        /// <summary>
        /// This property has no JsonProperty, so Json.NET matches it by its own name.
        /// </summary>
        public ObservableCollection<TimeZonesModel> Schedulers { get; set; }        
    }

    public class OrderWhenReceiveModelSubItem
    {
         [JsonProperty(PropertyName = "Scheduler")]
        public string Scheduler { get; set; }
    }



}
