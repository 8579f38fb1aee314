namespace AppMedicamentos.Models
{
    /// <summary>
    /// Dirección del paciente (o de la droguería donde recoge el pedido)
    /// </summary>
    public class AddressModel
    {
        public string Id { get; set; }

        public string IdAddress { get; set; }

        public string Address { get; set; }

        public string AddressName { get; set; }

        public string Comments { get; set; }

        public string IdCity { get; set; }

        public string CityName { get; set; }

        public string DepartmentId { get; set; }

        public string DepartmentName { get; set; }

        public string IdentificationType { get; set; }

        public string Identification { get; set; }

        public string Channel { get; set; }

        /// <summary>
        /// "1" dirección del paciente, "0" dirección de una droguería
        /// </summary>
        public string Available { get; set; }

        /// <summary>
        /// Droguería de la dirección
        /// </summary>
        public string Pharmacy { get; set; }
    }
}
