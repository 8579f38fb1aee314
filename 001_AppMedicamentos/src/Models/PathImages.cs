namespace AppMedicamentos.Models
{
    /// <summary>
    /// Archivo enviado con un pedido (dirección donde está publicado)
    /// </summary>
    public class PathImages
    {
        public string Path { get; set; }
    }
}
