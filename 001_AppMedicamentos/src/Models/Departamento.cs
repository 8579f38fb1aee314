namespace AppMedicamentos.Models
{
    /// <summary>
    /// Departamento del servicio de localización
    /// </summary>
    public class Departamento
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
