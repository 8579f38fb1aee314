namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models.Orders;

    /// <summary>
    /// Zonas de una ciudad
    /// </summary>
    public class APIResultLocalityZone
    {
        /// <summary>
        /// Zones of the requested city.
        /// </summary>
        public List<LocalityZoneModel> LocalityZones { get; set; }
    }
}
