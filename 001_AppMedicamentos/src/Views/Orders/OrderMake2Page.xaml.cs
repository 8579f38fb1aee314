/*
 * Backs an address-selection step of the order flow. The constructor takes the shared
 * MainViewModel instance, and the handlers read and write its OrderMake2 and Parameters members. A
 * tap marks exactly the matching address as selected. Each appearance sets the menu's order and
 * turn visibility from configuration values.
 */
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
        MainViewModel mainViewModel;

        public OrderMake2Page()
        {
            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();

            this.mnuMainMenu.SelectIconActive(EnumPages.OrderMake2);
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            List<AddressItemViewModel> collection = mainViewModel.OrderMake2.AddressList2;
            var item = (AddressItemViewModel)e.Item;

            // Matching is by IdAddress, so items with a duplicated id would all be marked, and the
            // last of them becomes SelectedAddress.
            foreach (var ad in collection)
            {
                if (ad.IdAddress.Equals(item.IdAddress))
                {
                    ad.Selected = true;
                    mainViewModel.OrderMake2.SelectedAddress = ad;
                }
                else
                {
                    ad.Selected = false;
                }
            }

            // The list is written back and RefreshAddress called only after every flag is set, so
            // both see the final selection.
            mainViewModel.OrderMake2.AddressList2 = collection;

            mainViewModel.OrderMake2.RefreshAddress(null);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            string option = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MenuOrder);
            // Only the exact string "1" shows the menu; a null value would throw here.
            this.mnuMainMenu.IsOrderVisible = option.Equals("1");

            option = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.TestEnvironment);
            // In the test environment the turn flag comes from local parameters; otherwise it is
            // awaited from the API.
            option = option.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MenuTurn) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.MenuTurn);
            this.mnuMainMenu.IsTurnVisible = option.Equals("1");
        }
    }
}
