/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using AppMedicamentos.Soporte.Framework;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Turns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoHasTurnPage : ContentPage
    {
        public NoHasTurnPage()
        {
            // Builds the controls declared in XAML; without this call the page would render empty.
            InitializeComponent();
        }
    }
}
