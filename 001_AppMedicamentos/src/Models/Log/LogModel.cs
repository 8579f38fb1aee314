/*
 * Log entry shapes: a base with a URL and message text, and an order-creation variant that adds a
 * parameter dictionary, a file count and an untyped electronic formula payload.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AppMedicamentos.Models.Log
{
    public class LogModel
    {
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "Messages")]
        public string Messages { get; set; }
    }
    public class LogOrderCreateModel : LogModel
    {
        public Dictionary<string,object> Parameters { get; set; }

        public int FilesTotal { get; set; }

        public object ElectronicFormula { get; set; }   
    }
}
