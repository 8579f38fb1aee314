/*
 * Code-behind for a XAML page that only loads its compiled layout and has no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Quality
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AfterQualifyServicePage : ContentPage
    {
        public AfterQualifyServicePage()
        {
            InitializeComponent();
        }
    }
}
