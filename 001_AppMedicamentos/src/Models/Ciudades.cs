namespace AppMedicamentos.Models
{
    /// <summary>
    /// Ciudad del servicio de localización
    /// </summary>
    public class Ciudades
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Código DANE de la ciudad (validación de cobertura)
        /// </summary>
        public string DaneCode { get; set; }
    }
}
