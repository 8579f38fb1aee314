/*
 * Code-behind for a page that highlights the Medicines icon in the main menu and, each time it
 * appears, shows or hides the menu's order and turn options based on configuration flags read from
 * the main view model's parameters.
 */
using System;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDrugstorePage : ContentPage
    {
        MainViewModel mainViewModel;

        public SelectDrugstorePage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.Medicines);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            string manageOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.manageOrder);
            // Only the exact string "1" shows the order option; any other value hides it.
            mnuMainMenu.IsOrderVisible = manageOrder.Equals("1");

            string appliesTurn = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.appliesTurn);
            string manageTurn;

            // Unless appliesTurn is "1", the turn flag is awaited from the API rather than read
            // locally, so turn visibility is set only after that call returns.
            if (!appliesTurn.Equals("1"))
                manageTurn = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.manageTurn);
            else
                manageTurn = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.manageTurn);

            mnuMainMenu.IsTurnVisible = manageTurn.Equals("1");
        }
    }
}
