/*
 * A Xamarin.Forms content page whose XAML layout is compiled at build time and loaded when the
 * page is constructed.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PolicesPage : ContentPage
	{
		public PolicesPage ()
		{
			// Builds the controls declared in the XAML; named elements are null until this runs.
			InitializeComponent ();
		}

		void Button_OnClicked_Back(object sender, EventArgs e)
		{
		
		}

        void Button_OnClicked_Next(object sender, EventArgs e)
		{

		}
    }
}
