namespace AppMedicamentos.Models
{
    /// <summary>
    /// Cambio de estado de un pedido ("cancelar" o "calificar")
    /// </summary>
    public class ChangeOrderStatusModel
    {
        public string Action { get; set; }

        /// <summary>
        /// Número del pedido
        /// </summary>
        public string Code { get; set; }

        public string Qualification { get; set; }

        public string CommentQualification { get; set; }

        public string userUpdate { get; set; }
    }
}
