/*
 * Carries a patient record between JSON and code, with each property tied to a camelCase key
 * through JsonProperty. The Id is a long and the birthdate stays a plain string. Only the create
 * and update timestamps are parsed as dates.
 */
using Newtonsoft.Json;
using System;

namespace AppMedicamentos.Models
{
    public class PatientModel
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "surname")]
        public string Surname { get; set; }

        [JsonProperty(PropertyName = "typeIdentification")]
        public string TypeIdentification { get; set; }

        [JsonProperty(PropertyName = "identification")]
        public string Identification { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "channel")]
        public string Channel { get; set; }

        [JsonProperty(PropertyName = "birthdate")]
        public string Birthdate { get; set; }

        /// <summary>
        /// Nullable, so a null or absent timestamp stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "createDate")]
        public DateTime? CreateDate { get; set; }

        [JsonProperty(PropertyName = "updateDate")]
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// The two notification flags are strings and use the same keys as
        /// NotificationsManageModel.
        /// </summary>
        [JsonProperty(PropertyName = "smsNotification")]
        public string SmsNotification { get; set; }

        [JsonProperty(PropertyName = "pushNotification")]
        public string PushNotification { get; set; }

        [JsonProperty(PropertyName = "emailTurn")]
        public string EmailTurn { get; set; }
    }
}
