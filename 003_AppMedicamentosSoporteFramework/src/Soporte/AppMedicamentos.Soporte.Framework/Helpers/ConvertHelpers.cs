namespace AppMedicamentos.Soporte.Framework.Helpers
{
    /// <summary>
    /// Conversiones de valores para mostrar al usuario
    /// </summary>
    public static class ConvertHelpers
    {
        /// <summary>
        /// Pone en mayúscula la primera letra del texto
        /// </summary>
        public static string FirstCharToUpper(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Convierte bytes a megabytes (1 MB = 1.000.000 bytes)
        /// </summary>
        public static double BytesToMegaBytes(long bytes)
        {
            return bytes / 1000000d;
        }
    }
}
