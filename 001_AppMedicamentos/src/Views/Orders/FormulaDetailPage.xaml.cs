/*
 * Formula detail page for orders: it takes the shared main view model, highlights the orders icon
 * in its menu, takes its title from the current order status detail, and on every appearance sets
 * menu visibility from configuration values equal to "1".
 */
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormulaDetailPage : ContentPage
    {
        MainViewModel mainViewModel;

        public FormulaDetailPage()
        {
            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();

            mnuMainMenu.SelectIconActive(EnumPages.Orders);

            Title = mainViewModel.OrderStatusDetail.Title;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            //FILTRAR SEGUN PARAMETROS
            var isChecked = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.VisibleHistoricOrder);
            mnuMainMenu.IsOrderVisible = (isChecked.Equals("1"));

            isChecked = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ValidationParametersYesNo);
            // If the yes/no validation parameter is "1", the turn flag is read locally; otherwise
            // it is awaited from the API.
            mnuMainMenu.IsTurnVisible = ((isChecked.Equals("1")) ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.VisibleTurn) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.VisibleTurn)).Equals("1");
        }
    }
}
