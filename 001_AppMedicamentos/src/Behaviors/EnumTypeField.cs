namespace AppMedicamentos.Behaviors
{
    /// <summary>
    /// Tipo de dato de un campo de texto.
    /// </summary>
    public enum EnumTypeField
    {
        /// <summary>
        /// Only value, and the default of TypeField, so filtering applies unless set otherwise.
        /// </summary>
        Celphone = 0,
    }
}
