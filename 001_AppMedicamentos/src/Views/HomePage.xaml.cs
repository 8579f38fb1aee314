/*
 * Shows the signed-in user's name and shows or hides menu entries, frames and the buy button
 * according to configuration parameters held in the shared MainViewModel singleton. The
 * constructor registers this page's Navigation on that singleton, and Button_Clicked later uses it
 * to push TestPage. OnAppearing reapplies the settings each time the page appears. When no
 * parameters are loaded, it hides the order and turn options and withdraws menu permission. Any
 * exception there is logged and then reported to the user in an alert.
 */
using System;
using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        #region Atributos

        readonly MainViewModel mainViewModel;
        public ILog Log;

        #endregion 

        #region Constructores
        public HomePage()
        {
            InitializeComponent();
            // The navigation handler is set on the singleton before the field caches it, so any
            // code reading NavigationHandler from the shared instance uses this page's navigation
            // stack.
            MainViewModel.GetInstance().NavigationHandler = Navigation;
            mainViewModel = MainViewModel.GetInstance();
            Log = new Log();
        }
        #endregion

        #region Métodos
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {

                // If UserInfo is null, the concatenation throws and control jumps to the catch
                // block, so none of the visibility settings below are applied.
                lblGiveName.Text = mainViewModel.UserInfo.GivenName + " " + mainViewModel.UserInfo.SurnNames;
                if (mainViewModel.Parameters != null)
                {
                    mnuMainMenu.SelectIconActive(EnumPages.Home);

                    var lsOrderEnabled = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MENU_PEDIDOS_VISIBLE);
                    // Only the exact string "1" enables an option; "0", an empty string or any
                    // other value hides it.
                    mnuMainMenu.IsOrderVisible = lsOrderEnabled.Equals("1") ? true : false;

                    var lsTurnEnabled = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MENU_TURNOS_VISIBLE);
                    mnuMainMenu.IsTurnVisible = lsTurnEnabled.Equals("1") ? true : false;

                    var lsOrderVisible = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MENU_PEDIDOS_VISIBLE);
                    frmOrder.IsVisible = lsOrderVisible.Equals("1") ? true : false;

                    var lsTurnVisible = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MENU_TURNOS_VISIBLE);
                    frmTurns.IsVisible = lsTurnVisible.Equals("1") ? true : false;

                    var lsBuyMedicationEnabled = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.HOME_BUY_MEDICINE_ENABLED);
                    btnGetOrder.IsVisible = lsBuyMedicationEnabled.Equals("1") ? true : false;

                    var lsTurnsFunctionality = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.HOME_TURNS_FUNCTIONALITY_ENABLED);

                    var LsGetParameterByApi = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.GET_PARAMETER_BY_API_ENABLED);

                    // When GET_PARAMETER_BY_API_ENABLED is "1", the URL is read from the locally
                    // held parameters; otherwise the page awaits a call through
                    // GetValueByKeyFromApi.
                    var lsBuyMedicineCustomURL = LsGetParameterByApi.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.HOME_BUY_MEDICINE_CUSTOM_URL) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.HOME_BUY_MEDICINE_CUSTOM_URL);

                    var lsCustomURL = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.CUSTOM_PARAMETER_URL);


                }



                else
                {
                    mnuMainMenu.IsOrderVisible = false;
                    mnuMainMenu.IsTurnVisible = false;
                    frmOrder.IsVisible = false;
                    frmTurns.IsVisible = false;
                    // Without parameters, the menu is marked as lacking permission in addition to
                    // hiding its order and turn entries.
                    mnuMainMenu.IsWithPermission = false;
                }
            }
            catch (Exception exception)
            {
                // The error is logged first and the alert is shown afterwards, so the log entry is
                // recorded even if showing the alert fails.
                await Log.TraceLogError("Error en HomePage/OnAppearing", exception);
                await App.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // A fresh TestViewModel replaces any previous one on the shared view model each time
            // the button is pressed.
            mainViewModel.TestPage = new TestViewModel();
            await mainViewModel.NavigationHandler.PushAsync(new TestPage());
        }

        #endregion
    }
}
