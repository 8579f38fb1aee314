namespace AppMedicamentos.APIModels
{
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta con código y descripción
    /// </summary>
    public class APIResultRoot
    {
        /// <summary>
        /// A single result with code and description, not a list.
        /// </summary>
        public ResultModel Result { get; set; }
    }
}
