using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderStatusDetailPage : ContentPage
    {
        MainViewModel mainViewModel;
        public OrderStatusDetailPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.OrderStatusDetail);
            Title = mainViewModel.OrderStatusDetail.Title;            
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            //Visibility MenuOrder
            var MenuOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MenuOrder);
            mnuMainMenu.IsOrderVisible = MenuOrder.Equals("1") ? true : false;

            //Visibility boton adquirir turno
            var TurnActive = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParamActiveTemporal);
            var activeTurns = TurnActive.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MenuTurn) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.MenuTurn);
            mnuMainMenu.IsTurnVisible = activeTurns.Equals("1") ? true : false;
        }
    }
}
