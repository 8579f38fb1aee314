/*
 * Describes an electronic formula as an ID and a date string plus a list of detail lines, each
 * with a drug code, name, quantity and validity date. Neither class carries JSON attributes.
 */
using System.Collections.Generic;

namespace AppMedicamentos.Models.Orders
{
    public class ElectronicFormulaItemModel
    {
        public string FormulaID { get; set; }
        public string FormulaDate { get; set; }
        public List<ElectronicFormulaItemDetailModel> FormulaDetail { get; set; }
    }

    public class ElectronicFormulaItemDetailModel
    {
        public string Code { get; set; }
        public string DrugName { get; set; }
        public string FullCodeName => Code + "-" + DrugName;
        public int Quantity { get; set; }
        public System.DateTime ValidityDate { get; set; }
        /// <summary>
        /// Uses the current culture's short date pattern, so the text changes with the device
        /// locale.
        /// </summary>
        public string ValidityDateFormatting => ValidityDate.ToShortDateString();
    }
}
