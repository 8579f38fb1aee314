namespace AppMedicamentos.Models
{
    using Xamarin.Forms;

    /// <summary>
    /// Mensaje de la página ShowMessagePage
    /// </summary>
    public class MessageModel
    {
        public string ImageSource { get; set; }

        public string TitleMessage { get; set; }

        public string MessageHighlighted { get; set; }

        public string Message { get; set; }

        public string ButtonText { get; set; }

        /// <summary>
        /// Página a la que se va al continuar (null = inicio)
        /// </summary>
        public Page PageNext { get; set; }
    }
}
