namespace AppMedicamentos.Models
{
    using System.IO;

    /// <summary>
    /// Archivo adjunto al pedido (foto o documento)
    /// </summary>
    public class FilesGaleryModel
    {
        public string Name { get; set; }

        public string ImagePath { get; set; }

        public byte[] FileArray { get; set; }

        /// <summary>
        /// El archivo se puede ver en la aplicación (los pdf no)
        /// </summary>
        public bool CanWach
        {
            get { return !string.Equals(Path.GetExtension(Name ?? string.Empty), ".pdf", System.StringComparison.OrdinalIgnoreCase); }
        }
    }
}
