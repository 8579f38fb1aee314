namespace AppMedicamentos.Models
{
    /// <summary>
    /// Elemento de la plantilla de Xamarin
    /// </summary>
    public class Item
    {
        public string Text { get; set; }
    }
}
