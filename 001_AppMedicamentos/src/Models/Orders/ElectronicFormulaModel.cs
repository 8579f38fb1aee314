/*
 * Holds an electronic prescription with its treatment lines for display, where each line formats
 * its validity date as day/month/year text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AppMedicamentos.Models.Orders
{
    public class ElectronicFormulaModel
    {
        public string Number { get; set; }

        public object Status { get; set; }

        public bool IsSelected { get; set; }
        public string Date { get; set; }
        public List<TratamientoModel> Tratamiento { get; set; }
    }

    public class TratamientoModel
    {
        public string Code { get; set; }
        public string Descripcion { get; set; }
        public string FullName => Descripcion;
        public double Quantity { get; set; }
        public string ValidityDate { get; set; }
        public string ValidityDateFormated
        {
            get
            {
                DateTime dateFomated = DateTime.Now;
                // Parses with the current culture and converts any explicit offset to UTC, so the
                // day shown can differ from the local day. Text that does not parse, including
                // null, shows today's date instead.
                if (DateTime.TryParse(ValidityDate, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out dateFomated))
                {
                    return dateFomated.ToString("dd/MM/yyyy");
                }
                else { return DateTime.Now.ToString("dd/MM/yyyy"); }
            }
        }
    }
}
