/*
 * Drives the order-status page's menu: the constructor marks this page's icon active, and each
 * appearance reads settings from the shared view model to show or hide the order and turn options.
 */
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderStatusPage : ContentPage
    {
        private MainViewModel mainViewModel;
        public OrderStatusPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.OrderStatus);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var turn = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.TurnConfig);
            // Only the exact string "1" shows the order option; any other value hides it.
            mnuMainMenu.IsOrderVisible = turn.Equals("1");
            turn = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.QueUseKeyCounter);
            // A counter setting of "1" reads UseTurn from the parameters already held; any other
            // value awaits it from the API instead.
            string value = turn.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.UseTurn) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.UseTurn);
            mnuMainMenu.IsTurnVisible = value.Equals("1");
        }
    }
}
