using System;
using Xamarin.Forms;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Campo de texto de la aplicación (su estilo está en App.xaml); avisa con ReturnButton cuando el usuario
    /// presiona la tecla de retorno del teclado.
    /// </summary>
    public class CustomRenderEntry : Entry
    {
        public event EventHandler ReturnButton;

        public CustomRenderEntry()
        {
            // Forwards Completed with this entry as sender.
            Completed += (s, e) => ReturnButton?.Invoke(this, e);
        }
    }
}
