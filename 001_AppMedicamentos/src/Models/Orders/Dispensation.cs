/*
 * Maps a JSON object with camelCase keys onto properties that describe where and by whom an order
 * is dispensed: branch, address, codes, city, contact numbers, email, time zone and reception
 * manager.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace AppMedicamentos.Models.Orders
{
    public class Dispensation
    {
        /// <summary>
        /// Every field is a string, so codes and phone numbers keep leading zeros and their format
        /// is not checked.
        /// </summary>
        [JsonProperty(PropertyName = "branchEnlistment")]
        public string BranchEnlistment { get; set; }
        [JsonProperty(PropertyName = "branchOffice")]
        public string BranchOffice { get; set; }
        [JsonProperty(PropertyName = "domicile")]
        public string Domicile { get; set; }
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }
        [JsonProperty(PropertyName = "subCode")]
        public string SubCode { get; set; }
        [JsonProperty(PropertyName = "city")]
        public string City { get; set; }
        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        /// <summary>
        /// The time zone stays raw text and is not converted to a time zone object here.
        /// </summary>
        [JsonProperty(PropertyName = "timeZone")]
        public string TimeZone { get; set; }
        [JsonProperty(PropertyName = "receptionManager")]
        public string ReceptionManager { get; set; }
    }
}
