namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    /// <summary>
    /// Mensajes del CMS que se piden por número (el nombre es el name_id del mensaje)
    /// </summary>
    public enum EnumCMSMessagesResources
    {
        DevelopMsg = 1,
    }
}
