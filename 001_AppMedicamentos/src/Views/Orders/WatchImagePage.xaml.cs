/*
 * Xamarin.Forms page with no logic of its own beyond loading its XAML layout, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WatchImagePage : ContentPage
    {
		public WatchImagePage ()
		{
			InitializeComponent ();
		}
	}
}
