namespace AppMedicamentos.Models
{
    /// <summary>
    /// Pedido de la lista de OrderMake3 (la aplicación no lee ninguno de sus datos)
    /// </summary>
    public class OrderModel
    {
    }
}
