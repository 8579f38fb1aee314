using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using AppMedicamentos.ViewModels.Orders;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderMake2Page : ContentPage
    {
        MainViewModel mainView;

        public OrderMake2Page()
        {
            InitializeComponent();

            mainView = MainViewModel.GetInstance();

            this.mnuMainMenu.SelectIconActive(EnumPages.OrderMake2);
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            List<AddressItemViewModel> collection = mainView.OrderMake2.AddressList2;
            var item = (AddressItemViewModel)e.Item;

            foreach (var ad in collection)
            {
                if (ad.IdAddress.Equals(item.IdAddress))
                {
                    ad.Selected = true;
                    mainView.OrderMake2.SelectedAddress = ad;
                }
                else
                {
                    ad.Selected = false;
                }
            }

            mainView.OrderMake2.AddressList2 = collection;

            mainView.OrderMake2.RefreshAddress(null);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            string option = mainView.Parameters.GetValueByKey(EnumKeyConfigApp.MenuOrder);
            this.mnuMainMenu.IsOrderVisible = option.Equals("1");

            option = mainView.Parameters.GetValueByKey(EnumKeyConfigApp.TestEnvironment);
            option = option.Equals("1") ? mainView.Parameters.GetValueByKey(EnumKeyConfigApp.MenuTurn) : await mainView.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.MenuTurn);
            this.mnuMainMenu.IsTurnVisible = option.Equals("1");
        }
    }
}
