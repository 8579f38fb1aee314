/*
 * Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderMake3Page : ContentPage
    {
        public OrderMake3Page()
        {
            // Builds the XAML-declared controls before anything else uses them.
            InitializeComponent();
        }
    }
}
