/*
 * Shapes the JSON body for creating a user account, mapping names, email, password, birth date,
 * phone and identification to camelCase keys.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models
{
    public class UserCreateModel
    {
        [JsonProperty(PropertyName = "mail")]
        public string Email { get; set; }

        /// <summary>
        /// Computed from UserId and UserIdType: "1001" and "XY" give "1001_XY", the same order
        /// UserModel.UserID uses.
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string UserName => UserId + "_" + UserIdType;

        [JsonProperty(PropertyName = "userpassword")]
        public string UserPassword { get; set; }

        [JsonProperty(PropertyName = "givenName")]
        public string GivenName { get; set; }

        [JsonProperty(PropertyName = "surname")]
        public string Surname { get; set; }

        [JsonProperty(PropertyName = "userIdType")]
        public string UserIdType { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        /// <summary>
        /// Question and Answer are get-only, so they are always written as "." and any incoming
        /// values for them are not stored.
        /// </summary>
        [JsonProperty(PropertyName = "question")]
        public string Question => ".";

        [JsonProperty(PropertyName = "answer")]
        public string Answer => ".";

        [JsonProperty(PropertyName = "birtdate")]
        public string Birtdate { get; set; }

        [JsonProperty(PropertyName = "telephoneNumber")]
        public string TelephoneNumber { get; set; }
    }
}
