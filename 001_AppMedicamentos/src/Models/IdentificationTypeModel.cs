namespace AppMedicamentos.Models
{
    public partial class IdentificationTypeModel
    {
        /// <summary>
        /// Identificador
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Código
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Descripción
        /// </summary>
        public string Description { get; set; }
    }
}
