namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Forma que debe tener el texto de un campo.
    /// </summary>
    public enum EnumTypeValidation
    {
        /// <summary>
        /// Default value; only IsRequired is checked.
        /// </summary>
        None = 0,

        Email = 1,

        Identification = 2,
    }
}
