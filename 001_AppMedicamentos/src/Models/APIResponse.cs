namespace AppMedicamentos.Models
{
    /// <summary>
    /// Respuesta de cada llamado de ApiService
    /// </summary>
    public class APIResponse
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }

        /// <summary>
        /// Servicio llamado (para el log)
        /// </summary>
        public string UrlService { get; set; }
    }
}
