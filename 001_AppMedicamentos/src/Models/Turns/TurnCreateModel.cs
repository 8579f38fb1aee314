/*
 * Builds the request body for creating a turn under Spanish JSON keys. It reuses DigiTurn, Room,
 * Service and Entity from the active-turn model, and uses UserCiel for the requesting user.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models.Turns
{
    public class TurnCreateModel
    {
        [JsonProperty(PropertyName = "estado")]
        public int Status { get; set; }

        [JsonProperty(PropertyName = "turnoDigiturno")]
        public DigiTurn DigiTurn { get; set; }

        [JsonProperty(PropertyName = "turnoApp")]
        public TurnoApp TurnoApp { get; set; }

        /// <summary>
        /// Number, AttetionModule and Observations are object and, unless assigned, are written as
        /// JSON null, because Newtonsoft includes null members by default.
        /// </summary>
        [JsonProperty(PropertyName = "numero")]
        public object Number { get; set; }

        [JsonProperty(PropertyName = "sala")]
        public Room Room { get; set; }

        [JsonProperty(PropertyName = "servicio")]
        public Service Service { get; set; }

        [JsonProperty(PropertyName = "origen")]
        public int Origen { get; set; }

        [JsonProperty(PropertyName = "moduloAtencion")]
        public object AttetionModule { get; set; }

        [JsonProperty(PropertyName = "turnosPendientes")]
        public int PendingTurns { get; set; }

        [JsonProperty(PropertyName = "entidad")]
        public Entity Entity { get; set; }

        [JsonProperty(PropertyName = "usuario")]
        public UserCiel User { get; set; }

        [JsonProperty(PropertyName = "observaciones")]
        public object Observations { get; set; }
    }

    /// <summary>
    /// Sends only an id under "turnoApp".
    /// </summary>
    public class TurnoApp
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }
    }
}
