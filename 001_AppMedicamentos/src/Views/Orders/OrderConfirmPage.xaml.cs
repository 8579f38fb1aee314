/*
 * Sets up the order confirmation page's shared main menu, marking this page's icon active and,
 * whenever the page appears, showing the order and history entries only when their configuration
 * values equal "1".
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderConfirmPage : ContentPage
    {
        #region Attributes
        private MainViewModel mainViewModel;
        #endregion

        public OrderConfirmPage()
        {
            InitializeComponent();
            // Uses the shared MainViewModel instance, so the parameters read on appearing come
            // from app-wide configuration.
            this.mainViewModel = MainViewModel.GetInstance();
            this.mnuMainMenu.SelectIconActive(EnumPages.OrderConfirmPage);
        }

        #region Protected Methods

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            var isOnlyMobile = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ShowOrderPage);
            this.mnuMainMenu.IsOrderVisible = isOnlyMobile.Equals("1");

            isOnlyMobile = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.CovidModeLocal);
            string indiceShowHistory;

            // The reused isOnlyMobile now holds the CovidModeLocal flag: unless it is "1", the
            // history flag is awaited from the API, so IsTurnVisible is set only after the page is
            // already shown.
            if (!isOnlyMobile.Equals("1"))
            {
                indiceShowHistory = await this.mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ShowHistoryPage);
            }
            else
            {
                indiceShowHistory = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ShowHistoryPage);
            }

            this.mnuMainMenu.IsTurnVisible = indiceShowHistory.Equals("1");
        }

        #endregion
    }
}
