/*
 * Supplies a fixed list of five identification document types, each with a numeric Id, a short
 * code and a Spanish description, returned as an observable collection that callers can bind to or
 * change.
 */
using AppMedicamentos.Models;

using System.Collections.ObjectModel;

namespace AppMedicamentos.Helpers
{
    public class ValuesList
    {
        /// <summary>
        /// Obtiene la lista de tipos de identificación
        /// </summary>
        public static ObservableCollection<IdentificationTypeModel> GetIdentificationTypes()
        {
            // A new collection is built on every call, so changes one caller makes to its list do
            // not show in lists returned to others.
            return new ObservableCollection<IdentificationTypeModel>
            {
                new IdentificationTypeModel()
                {
                    // Ids are not in ascending order and skip 1, so the order callers see comes
                    // from this list, not from the Id.
                    Id = 2,
                    Code = "CC",
                    Description = "Cédula ciudadanía"
                },
                new IdentificationTypeModel()
                {
                    Id = 4,
                    Code = "TI",
                    Description = "Tarjeta identidad"
                },
                new IdentificationTypeModel()
                {
                    Id = 5,
                    Code = "RC",
                    Description = "Registro civil"
                },
                new IdentificationTypeModel()
                {
                    Id = 3,
                    Code = "CE",
                    Description = "Cédula extranjería"
                },
                new IdentificationTypeModel()
                {
                    Id = 6,
                    Code = "PA",
                    Description = "Pasaporte"
                }
            };
        }
    }
}
