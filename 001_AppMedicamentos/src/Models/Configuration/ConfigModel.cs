/*
 * Holds two plain data shapes: a user's profile and session fields, all kept as strings, and a
 * key-value parameter whose JSON names are mapped through JsonProperty attributes.
 */
namespace AppMedicamentos.Models.Configuration
{
    using Newtonsoft.Json;

    public class ConfigModel
    {
        public ConfigModel() { }

        public string UserName { get; set; }
        
        public string GivenName { get; set; }      
    
        public string SurnNames { get; set; }
        
        public string IdentificationType { get; set; }
        
        public string Identification { get; set; }

        public string Email { get; set; }
        
        /// <summary>
        /// Birthday is a string, so no date format is enforced here and any parsing falls to the
        /// code that reads it.
        /// </summary>
        public string Birthday { get; set; }
        public string Cellphone { get; set; }
       
        public string TokenAuthenticationId { get; set; }

        public string EmailTurn { get; set; }
    }

    /// <summary>
    /// Maps JSON keys id, paramKey, paramValue and active onto these properties; Active is a string
    /// rather than a bool, so its values are compared as text.
    /// </summary>
    public class ParameterModel
    {
        public ParameterModel() { }

        /// <summary>
        /// Clave
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Llave de la variable
        /// </summary>
        [JsonProperty(PropertyName = "paramKey")]
        public string Key { get; set; }

        /// <summary>
        /// Valor de la variable
        /// </summary>
        [JsonProperty(PropertyName = "paramValue")]
        public string Value { get; set; }

        /// <summary>
        /// Activa o inactivo
        /// </summary>
        [JsonProperty(PropertyName = "active")]
        public string Active { get; set; }
    }
}
