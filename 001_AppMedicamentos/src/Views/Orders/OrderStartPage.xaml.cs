/*
 * Each time the page appears, it sets which main-menu items are shown from configuration values
 * held by the shared main view model. Only the value "1" makes an item visible.
 */
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderStartPage : ContentPage
	{
        MainViewModel mainViewModel;
        public OrderStartPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            // This must follow InitializeComponent, which creates mnuMainMenu.
            mnuMainMenu.SelectIconActive(EnumPages.OrderStart);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var showOrderWithoutProduct =
                mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ShowOrderWithoutProduct);
            mnuMainMenu.IsOrderVisible = showOrderWithoutProduct.Equals("1");
            
            var useLocalParameters = mainViewModel.
                Parameters.GetValueByKey(EnumKeyConfigApp.UseLocalDataForConfigurationAfterFirstQuerySuccessApi);

            // If the local-data flag is "1", ShowTurns is read from local parameters. Otherwise it
            // is awaited from the API, so the turn item updates only after that call returns.
            var showTurnsInterface = useLocalParameters.Equals("1") ?
                mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ShowTurns) :
                await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ShowTurns);
            
           mnuMainMenu.IsTurnVisible = showTurnsInterface.Equals("1");
        }
    }
}
