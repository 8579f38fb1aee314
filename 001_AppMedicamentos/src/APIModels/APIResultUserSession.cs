namespace AppMedicamentos.APIModels
{
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta de la consulta de la sesión del usuario
    /// </summary>
    public class APIResultUserSession
    {
        /// <summary>
        /// Session of the current user.
        /// </summary>
        public UserSession UserSession { get; set; }
    }
}
