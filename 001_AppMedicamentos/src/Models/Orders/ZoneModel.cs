/*
 * Holds one delivery date from JSON as text, with its time zones, and rebuilds a readable form of
 * that date on every read of DateZoneFormated.
 */
using AppMedicamentos.Soporte.Framework.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppMedicamentos.Models.Orders
{
    public class ZoneModel
    {
        [JsonProperty(PropertyName = "date")]
        public string DateZoneString { get; set; }

        public string DateZoneFormated 
        {
            get 
            {
                var dateValue = default(DateTime);                
                string result = null;
                if (!string.IsNullOrEmpty(DateZoneString)) {

                    // Only the yyyy-MM-dd shape is accepted, so any other non-empty text throws a
                    // FormatException when the property is read, not during deserialization.
                    dateValue = DateTime.ParseExact(DateZoneString, "yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);


                    // Weekday and month names come from the current culture, and 'de' is literal
                    // text placed between day and month.
                    result = dateValue.ToString("dddd dd 'de' MMMM yyyy");
                    result = ConvertHelpers.FirstCharToUpper(result);
                }

                return result;
            } 
        }

        [JsonProperty(PropertyName = "timeZones")]
        public List<TimeZonesModel> TimeZones { get; set; }

        // Constructor
        public ZoneModel()
        {
            // TimeZones stays an empty list, not null, when the JSON has no timeZones key.
            TimeZones = new List<TimeZonesModel>();
        }

    }
}
