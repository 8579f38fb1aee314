/*
 * Code-behind for the page pushed modally after a turn is created; only loads compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Turns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurnCreatedPage : ContentPage
    {
        public TurnCreatedPage()
        {
            InitializeComponent();
        }
    }
}
