/*
 * Response shape with one property, a list of AddressItemViewModel entries from the Orders view
 * models.
 */
namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.ViewModels.Orders;

    /// <summary>
    /// Direcciones del paciente
    /// </summary>
    public class APIResultAddress
    {
        public List<AddressItemViewModel> Address { get; set; }
    }
}
