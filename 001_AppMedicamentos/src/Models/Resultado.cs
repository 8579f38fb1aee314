/*
 * Declares the response shapes that service calls are read into. Resultado and ResultModel are
 * flat code and description pairs, the first with Spanish keys and the second with English ones.
 * ResultUrlEncodedModel wraps a status code and a ResultBody that carries code, description, order
 * and identification details.
 */
using Newtonsoft.Json;

namespace AppMedicamentos.Models
{
    public class Resultado
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
    }

    public class ResultModel
    {
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }


        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }

    public class ResultUrlEncodedModel
    {  
        [JsonProperty(PropertyName = "headers")]
        public ResultHeaders Headers { get; set; }

        [JsonProperty(PropertyName = "body")]
        public ResultBody Body { get; set; }

        [JsonProperty(PropertyName = "statusCodeValue")]
        public int StatusCodeValue { get; set; }

        [JsonProperty(PropertyName = "statusCode")]
        public string StatusCode { get; set; }
    }

    /// <summary>
    /// Has no members, so Newtonsoft skips any header fields that arrive and keeps only an empty
    /// object.
    /// </summary>
    public class ResultHeaders
    {
    }

    public class ResultBody
    {
        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }

        /// <summary>
        /// Typed as object, so this and Identification keep whatever JSON value arrives, such as a
        /// number, a string or a JObject, and callers must convert it themselves.
        /// </summary>
        [JsonProperty(PropertyName = "idOrder")]
        public object OrderId { get; set; }

        [JsonProperty(PropertyName = "identificationType")]
        public string IdentificationType { get; set; }

        [JsonProperty(PropertyName = "identification")]
        public object Identification { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }

}
