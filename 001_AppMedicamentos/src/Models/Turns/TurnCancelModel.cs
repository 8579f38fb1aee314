/*
 * Carries the three integer ids sent to cancel a turn; any id left unset is serialized as 0.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models.Turns
{
    public class TurnCancelModel
    {
        [JsonProperty(PropertyName = "turnoId")]
        public int TurnId { get; set; }

        [JsonProperty(PropertyName = "motivoId")]
        public int MotiveId { get; set; }

        [JsonProperty(PropertyName = "entidadId")]
        public int EntityId { get; set; }
    }
}
