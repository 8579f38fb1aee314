namespace AppMedicamentos.Models
{
    /// <summary>
    /// Imagen del CMS (la aplicación no lee ninguno de sus datos)
    /// </summary>
    public class ImagesCMSModel
    {
    }
}
