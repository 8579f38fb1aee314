/*
 * Code-behind for a Xamarin.Forms page whose content is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    public partial class OrderCanceledPage : ContentPage
    {
        public OrderCanceledPage()
        {
            // Loads the XAML layout; any setup must follow this call.
            InitializeComponent();
        }
    }
}
