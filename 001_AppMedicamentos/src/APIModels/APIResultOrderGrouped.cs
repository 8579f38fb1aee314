namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.ViewModels.Orders;

    /// <summary>
    /// Pedidos del paciente agrupados por estado
    /// </summary>
    public class APIResultOrderGrouped
    {
        /// <summary>
        /// Orders already grouped by state.
        /// </summary>
        public List<OrderGroupViewModel> Groups { get; set; }
    }
}
