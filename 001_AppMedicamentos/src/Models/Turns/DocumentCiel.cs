namespace AppMedicamentos.Models.Turns
{
    /// <summary>
    /// Documento del usuario de turnos (la aplicación no lee ninguno de sus datos)
    /// </summary>
    public class DocumentCiel
    {
    }
}
