using Xamarin.Forms;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Editor de texto de varias líneas de la aplicación (su estilo está en App.xaml).
    /// </summary>
    public class CustomRenderEditor : Editor
    {
    }
}
