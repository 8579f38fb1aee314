/*
 * Maps the user attached to a turn request from Spanish JSON keys, with the document as a nested
 * DocumentCiel. Password is typed object, and "politicas" is bound to the bool Security.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models.Turns
{
    public class UserCiel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "documento")]
        public DocumentCiel Document { get; set; }

        [JsonProperty(PropertyName = "nombres")]
        public string GivenName { get; set; }

        [JsonProperty(PropertyName = "apellidos")]
        public string SurnNames { get; set; }

        [JsonProperty(PropertyName = "correo")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "contrasenia")]
        public object Password { get; set; }

        [JsonProperty(PropertyName = "politicas")]
        public bool Security { get; set; }
    }
}
