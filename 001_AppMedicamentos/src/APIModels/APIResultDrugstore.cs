namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.ViewModels.Orders;

    /// <summary>
    /// Droguerías de una zona
    /// </summary>
    public class APIResultDrugstore
    {
        /// <summary>
        /// Drugstores found for the requested zone.
        /// </summary>
        public List<DrugstoreItemViewModel> Pharmacies { get; set; }
    }
}
