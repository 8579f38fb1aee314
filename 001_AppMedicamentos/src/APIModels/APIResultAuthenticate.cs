namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta de la autenticación del usuario
    /// </summary>
    public class APIResultAuthenticate
    {
        /// <summary>
        /// Outcome entries of the authentication call.
        /// </summary>
        public List<Resultado> Result { get; set; }

        /// <summary>
        /// Session data, read alongside Result.
        /// </summary>
        public AuthenticateModel Authenticate { get; set; }
    }

    /// <summary>
    /// Sesión del usuario autenticado
    /// </summary>
    public class AuthenticateModel
    {
        /// <summary>
        /// Token that identifies the authenticated session.
        /// </summary>
        public string TokenId { get; set; }
    }
}
