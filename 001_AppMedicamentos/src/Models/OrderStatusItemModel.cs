namespace AppMedicamentos.Models
{
    /// <summary>
    /// Pedido en la lista de pedidos del paciente
    /// </summary>
    public class OrderStatusItemModel
    {
        public string OrderId { get; set; }

        public string CreationDateFormated { get; set; }

        public string OrderStatus { get; set; }

        /// <summary>
        /// Droguería donde se recoge el pedido (null = entrega a domicilio)
        /// </summary>
        public string Pharmacy { get; set; }

        public string Identification { get; set; }

        public string Qualification { get; set; }
    }
}
