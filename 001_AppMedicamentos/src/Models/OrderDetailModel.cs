/*
 * Carries an order in two directions. The Creación group holds what is sent to create an order
 * from electronic formulas. The Detalle group holds what comes back as an order's detail. The
 * fields after the regions belong to neither group.
 */
namespace AppMedicamentos.Models
{
    using System.Collections.Generic;
    using AppMedicamentos.Models.Orders;

    /// <summary>
    /// Pedido: el que se crea con fórmulas electrónicas y el detalle que devuelve el servicio de pedidos
    /// </summary>
    public class OrderDetailModel
    {
        #region Creación

        public string IdCity { get; set; }

        /// <summary>
        /// Ids in this group mix types: IdEps, IdAddress and IdFranja are int while IdCity is a
        /// string. AddressModel keeps IdAddress as a string, so that value has to be parsed before
        /// it can be stored here.
        /// </summary>
        public int IdEps { get; set; }

        public int IdAddress { get; set; }

        public string DeliveryDateString { get; set; }

        public string idPharmacy { get; set; }

        public int IdFranja { get; set; }

        public string UsrCreation { get; set; }

        public string Channel { get; set; }

        #endregion

        #region Detalle

        public string OrderId { get; set; }

        public string DeliveryDateFormated { get; set; }

        public string Status { get; set; }

        public string City { get; set; }

        public string Eps { get; set; }

        public string Address { get; set; }

        public string AddressName { get; set; }

        public string CommentsOrder { get; set; }

        public string Phone { get; set; }

        public string TimeZone { get; set; }

        public string CreationDate { get; set; }

        public string Qualification { get; set; }

        /// <summary>
        /// A list of plain path strings, unlike PathImages, which wraps each path in its own
        /// object.
        /// </summary>
        public List<string> Paths { get; set; }

        public bool IsAtWay { get; set; }

        public bool CanCancelOrder { get; set; }

        public string TransporterName { get; set; }

        public string TelephoneNumber { get; set; }

        public string AverageToDeliveryTime { get; set; }

        public string TransporterURL { get; set; }

        public string Pharmacy { get; set; }

        #endregion

        public string Identification { get; set; }

        public string IdentificationType { get; set; }

        public string Comments { get; set; }

        /// <summary>
        /// Formulas chosen for the order; the list is null until something assigns it.
        /// </summary>
        public List<ElectronicFormulaOrderModel> Formulas { get; set; }
    }
}
