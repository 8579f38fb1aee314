namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Lado en el que un control muestra su imagen.
    /// </summary>
    public enum EnumImageAlignment
    {
        /// <summary>
        /// Default value; hides the side image.
        /// </summary>
        None = 0,

        Right = 1,
    }
}
