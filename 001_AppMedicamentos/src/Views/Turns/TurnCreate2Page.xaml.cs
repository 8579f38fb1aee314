/*
 * Each time this Xamarin.Forms page appears, it shows or hides the orders and turns entries of its
 * main menu from configuration flags, and fetches the turns flag from the API unless a loaded
 * marker says otherwise.
 */
using System;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Turns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurnCreate2Page : ContentPage
    {
        private MainViewModel mainViewModel;

        public TurnCreate2Page()
        {
            InitializeComponent();

            // OnAppearing reads its configuration through this shared view model, so it must be
            // set before the page is shown.
            this.mainViewModel = MainViewModel.GetInstance();
            this.mnuMainMenu.SelectIconActive(EnumPages.TurnCreate2);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var strConfigOrderVisible = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.KeyOrdersVisible);
            // Only the exact string "1" shows the entry; any other value hides it.
            this.mnuMainMenu.IsOrderVisible = strConfigOrderVisible.Equals("1");

            var strConfigTurnVisible = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.KeyTurnsVisibleLoaded);
            string strConfigTurnVisibleValue;
            // Unless the loaded marker is "1", the turns flag is awaited from the API, so the menu
            // updates only after that call returns.
            if (!strConfigTurnVisible.Equals("1"))
            {
                strConfigTurnVisibleValue = await this.mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.KeyTurnsVisible);
            }
            else
            {
                strConfigTurnVisibleValue = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.KeyTurnsVisible);
            }
            this.mnuMainMenu.IsTurnVisible = strConfigTurnVisibleValue.Equals("1");
        }
    }
}
