/*
 * A Xamarin.Forms page shown modally, whose button closes it by popping the top of the
 * navigation's modal stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowMessagePage : ContentPage
    {
        public object DestinyPage { get; set; }
        public ShowMessagePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button handler expects this page to have been pushed modally; passing true animates
        /// its dismissal.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync(true);
        }
    }
}
