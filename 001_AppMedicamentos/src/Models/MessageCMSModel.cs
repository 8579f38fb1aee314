namespace AppMedicamentos.Models
{
    /// <summary>
    /// Mensaje del CMS
    /// </summary>
    public class MessageCMSModel
    {
        public string Content { get; set; }
    }
}
