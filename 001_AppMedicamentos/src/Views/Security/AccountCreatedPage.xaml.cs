/*
 * Xamarin.Forms page with no logic of its own; its constructor only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountCreatedPage : ContentPage
    {
        public AccountCreatedPage()
        {
            // Builds the controls declared in the page's XAML, which is compiled ahead of time
            // because of the XamlCompilation attribute.
            InitializeComponent();
        }
    }
}
