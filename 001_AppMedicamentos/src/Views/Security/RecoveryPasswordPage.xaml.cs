/*
 * Code-behind for a XAML page compiled at build time; it only loads its markup.
 */
using AppMedicamentos.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoveryPasswordPage : ContentPage
	{
		public RecoveryPasswordPage ()
		{
			// Creates the controls declared in the page's XAML.
			InitializeComponent ();
		}
	}
}
