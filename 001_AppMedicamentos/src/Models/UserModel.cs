/*
 * Maps a user profile from Spanish JSON keys. It adds unmapped fields for an authentication token
 * id and for a third-person flag with its own identification and type.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models
{
    public class UserModel
    {
        [JsonProperty(PropertyName = "nombreUsuario")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "nombres")]
        public string GivenName { get; set; }

        [JsonProperty(PropertyName = "apellidos")]
        public string SurnNames { get; set; }

        [JsonProperty(PropertyName = "tipoDocumento")]
        public string IdentificationType { get; set; }

        [JsonProperty(PropertyName = "numeroDocumento")]
        public string Identification { get; set; }
        /// <summary>
        /// Not bound to a key, so Newtonsoft writes it as "UserID". It joins the number and the
        /// type with "_", matching UserCreateModel.UserName.
        /// </summary>
        public string UserID => Identification + "_" + IdentificationType;

        [JsonProperty(PropertyName = "correo")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "emailTurn")]
        public string EmailTurn { get; set; }

        [JsonProperty(PropertyName = "fechaNacimiento")]
        public string Birthday { get; set; }

        [JsonProperty(PropertyName = "numeroCelular")]
        public string Cellphone { get; set; }

        public string TokenAuthenticationId { get; set; }

        /// <summary>
        /// Defaults to false until set explicitly.
        /// </summary>
        public bool IsThirdPeople { get; set; } = false;
        public string ThirdPeopleIdentification { get; set; }
        public string ThirdPeopleIdentificationType { get; set; }
    }

    public class UserSession
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
}
