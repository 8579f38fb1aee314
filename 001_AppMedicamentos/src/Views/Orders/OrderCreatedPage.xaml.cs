/*
 * Code-behind for a Xamarin.Forms content page whose layout is defined in XAML and compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class OrderCreatedPage : global::Xamarin.Forms.ContentPage {
        
        public OrderCreatedPage() {
            // Builds the page's controls from its XAML; without this call the page shows nothing.
            this.InitializeComponent();
        }
    }
}
