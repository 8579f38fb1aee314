namespace AppMedicamentos.Soporte.Framework.Helpers
{
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Utilidades para los archivos que adjunta el usuario
    /// </summary>
    public static class FilesHelper
    {
        /// <summary>
        /// Valida que la extensión del archivo esté entre las permitidas (p. ej. ".pdf")
        /// </summary>
        public static bool ValidExtensionFiles(string fileName, string[] extensions)
        {
            var extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
            return !string.IsNullOrEmpty(extension) &&
                extensions.Any(e => e.Trim().ToLowerInvariant().Equals(extension));
        }

        /// <summary>
        /// Lee todo el contenido del flujo
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            using (var memory = new MemoryStream())
            {
                input.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
