/*
 * Maps a service from Spanish JSON keys to English property names. Name is typed object, so any
 * value under "nombre" is kept unconverted, and the two waiting figures read as 0 when absent.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models
{
    public class ServicesTurnModel
    {
        [JsonProperty(PropertyName = "descripcion")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public object Name { get; set; }

        [JsonProperty(PropertyName = "tiempoPromedioEspera")]
        public int TimeAvgToWait { get; set; }

        [JsonProperty(PropertyName = "turnosEspera")]
        public int TurnsPending { get; set; }
    }
}
