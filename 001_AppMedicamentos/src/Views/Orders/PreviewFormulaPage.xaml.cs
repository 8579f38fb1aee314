/*
 * A Xamarin.Forms page that highlights its own icon in the shared main menu and, each time it
 * appears, shows or hides the menu's order and turn entries from configuration flags read through
 * the singleton main view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppMedicamentos.Soporte.Framework;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviewFormulaPage : ContentPage
    {
        MainViewModel mainViewModel;

        public PreviewFormulaPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();

            this.mnuMainMenu.SelectIconActive(EnumPages.PreviewRequestedPage);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            string turnOrderActive = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParamOrderActive);
            // Only the exact string "1" shows the order entry; any other value hides it.
            this.mnuMainMenu.IsOrderVisible = turnOrderActive.Equals("1");

            string turnoSearchLocalConfig = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParamTurnoSearchLocalConfig);
            // A search-local flag of "1" reads the turn flag from local parameters; any other
            // value awaits the API lookup instead.
            string isActiveTurno = turnoSearchLocalConfig.Equals("1") ?
                mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParamTurn) :
                await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ParamTurn);
            this.mnuMainMenu.IsTurnVisible = isActiveTurno.Equals("1");
        }
    }
}
