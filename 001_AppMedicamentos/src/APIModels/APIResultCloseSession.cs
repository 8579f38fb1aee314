namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta del cierre de sesión
    /// </summary>
    public class APIResultCloseSession
    {
        /// <summary>
        /// Outcome entries of the close-session call.
        /// </summary>
        public List<Resultado> Result { get; set; }
    }
}
