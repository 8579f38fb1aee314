namespace AppMedicamentos.Models
{
    /// <summary>
    /// Respuesta de la validación de cobertura de una dirección ("200" = con cobertura)
    /// </summary>
    public class CoverageModel
    {
        public string Code { get; set; }
    }
}
