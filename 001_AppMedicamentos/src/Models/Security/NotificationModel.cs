/*
 * Maps a notification received as JSON, keeping its send date as text and computing a formatted
 * version on demand. A separate request shape carries a patient's identification along with the
 * SMS and push notification settings.
 */
using AppMedicamentos.Soporte.Framework.Helpers;
using Newtonsoft.Json;
using System;

namespace AppMedicamentos.Models.Security
{
    public class NotificationModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "patientIdentification")]
        public string PatientIdentification { get; set; }

        [JsonProperty(PropertyName = "patientIdentificationType")]
        public string PatientIdentificationType { get; set; }

        [JsonProperty(PropertyName = "sendDate")]
        public string SendDate { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>
        /// Returns null for a null or empty SendDate. Otherwise SendDate must match "yyyy-MM-dd
        /// HH:mm:ss" exactly, or ParseExact throws FormatException, which also happens when
        /// Newtonsoft serializes this get-only property. The parsed date is rendered as weekday,
        /// day, "de", month name and year in the current culture, then passed through
        /// ConvertHelpers.FirstCharToUpper.
        /// </summary>
        public string SendDateFormated
        {
            get
            {
                string _date = null;
                if (!string.IsNullOrEmpty(SendDate))
                {
                    _date = DateTime.ParseExact(SendDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).ToString("dddd dd 'de' MMMM yyyy");
                    _date = ConvertHelpers.FirstCharToUpper(_date);
                }
                return _date;
            }
        }
    }

    public class NotificationsManageModel
    {
        [JsonProperty(PropertyName = "identificationType")]
        public string IdentificationType { get; set; }

        [JsonProperty(PropertyName = "identification")]
        public string Identification { get; set; }

        [JsonProperty(PropertyName = "smsNotification")]
        public string SmsNotification { get; set; }

        [JsonProperty(PropertyName = "pushNotification")]
        public string PushNotification { get; set; }
    }
}
