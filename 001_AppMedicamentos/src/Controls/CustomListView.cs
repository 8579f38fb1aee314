using Xamarin.Forms;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Lista de la aplicación: al tocar un elemento avisa con ItemTapped.
    /// </summary>
    public class CustomListView : ListView
    {
    }
}
