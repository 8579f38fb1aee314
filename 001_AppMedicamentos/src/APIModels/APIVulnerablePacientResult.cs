namespace AppMedicamentos.APIModels
{
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta de la consulta de paciente vulnerable (código "100" = vulnerable)
    /// </summary>
    public class APIVulnerablePacientResult
    {
        /// <summary>
        /// A single result; its code tells whether the patient is vulnerable.
        /// </summary>
        public Resultado Resultado { get; set; }
    }
}
