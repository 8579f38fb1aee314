namespace AppMedicamentos.Soporte.Framework.Helpers
{
    /// <summary>
    /// Valores fijos de configuración de la aplicación
    /// </summary>
    public static class ConfigValues
    {
        /// <summary>
        /// Tipos de archivo que se pueden adjuntar en iOS (.pdf, .jpg, .jpeg, .png)
        /// </summary>
        public static readonly string[] ARRARY_ALLOW_TPYE_FILE_IOS = { "com.adobe.pdf", "public.jpeg", "public.png" };

        /// <summary>
        /// Tipos de archivo que se pueden adjuntar en Android (.pdf, .jpg, .jpeg, .png)
        /// </summary>
        public static readonly string[] ARRARY_ALLOW_TPYE_FILE_ANDROID = { "application/pdf", "image/jpeg", "image/png" };
    }
}
