namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models.Orders;

    /// <summary>
    /// Fechas y franjas de entrega
    /// </summary>
    public class APIResultTimeZone
    {
        /// <summary>
        /// Delivery dates with their time slots.
        /// </summary>
        public List<ZoneModel> Zones { get; set; }
    }
}
