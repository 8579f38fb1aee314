/*
 * Sets up the order status page and shows or hides main menu options from app settings each time
 * the page appears. The constructor takes the shared main view model and marks the orders icon
 * active. OnAppearing then reads the pre-sale flag and the turn flag.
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
    public partial class OrderStatusListPage : ContentPage
    {
        #region Attributes
        MainViewModel _mainViewModel;
        #endregion

        #region Constructors
        public OrderStatusListPage()
        {
            InitializeComponent();
            _mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.Orders);
        }
        #endregion

        #region Override Methods
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            var option = _mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.AplicaPreventa);
            // Only the exact string "1" shows the orders option; any other value hides it.
            mnuMainMenu.IsOrderVisible = option.Equals("1");

            option = _mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.AplicaIndicadorFocalizacion);
            // When focalization is "1" the turn setting is read locally; otherwise it is awaited
            // from the API, so the turn icon updates only after that call returns.
            option = option.Equals("1") ? _mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.AplicaTurno) :
                                          await _mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.AplicaTurno);

            mnuMainMenu.IsTurnVisible = option.Equals("1");
        }
        #endregion
    }
}
