/*
 * Code-behind for the error page: the constructor only loads the layout declared in its XAML,
 * which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : ContentPage
    {
        public ErrorPage()
        {
            InitializeComponent();
        }
    }
}
