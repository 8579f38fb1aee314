/*
 * Maps one office of the turn service from Spanish JSON keys: its city, the services it offers,
 * its coordinates and distance, address, schedule, phone and turn limit.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AppMedicamentos.Models.Turns
{
    public class OfficesTurnModel
    {
        [JsonProperty(PropertyName = "ciudad")]
        public CityTurnModel City { get; set; }

        [JsonProperty(PropertyName = "servicio")]
        public List<ServicesTurnModel> Service { get; set; }

        [JsonProperty(PropertyName = "coordenadaGeografica")]
        public GeographicCoordinateTurnModel GeographicCoordinate { get; set; }

        [JsonProperty(PropertyName = "direccion")]
        public string Address { get; set; }

        /// <summary>
        /// Bound to "entidad" as a plain string, unlike the Entity object that TurnActivesModel and
        /// TurnCreateModel carry under the same key.
        /// </summary>
        [JsonProperty(PropertyName = "entidad")]
        public string Enetity { get; set; }

        [JsonProperty(PropertyName = "horarioAtencion")]
        public string CustomerServiceSchedule { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "limiteTurnos")]
        public int TurnsLimit { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "telefonoFijo")]
        public string Phone { get; set; }
    }
}
