/*
 * Maps an office's coordinates and its distance from Spanish JSON keys: a flat kilometre figure,
 * plus a nested Distance holding duration text, kilometres and seconds.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models.Turns
{
    public class GeographicCoordinateTurnModel
    {
        [JsonProperty(PropertyName = "latitud")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "longitud")]
        public double Longitude { get; set; }

        [JsonProperty(PropertyName = "distanciaKm")]
        public double DistanceKm { get; set; }

        [JsonProperty(PropertyName = "distancia")]
        public Distance Distance { get; set; }
    }

    public class Distance
    {
        [JsonProperty(PropertyName = "duracion")]
        public string Duration { get; set; }

        /// <summary>
        /// Typed object, so this and durationDisplacement keep the raw JSON value, whatever its
        /// type.
        /// </summary>
        [JsonProperty(PropertyName = "enKm")]
        public object InKm { get; set; }

        [JsonProperty(PropertyName = "duracionDesaplazamiento")]
        public object durationDisplacement { get; set; }

        [JsonProperty(PropertyName = "kilometros")]
        public double Kilometers { get; set; }

        [JsonProperty(PropertyName = "tiempoSegundos")]
        public double SecundsTime { get; set; }
    }
}
