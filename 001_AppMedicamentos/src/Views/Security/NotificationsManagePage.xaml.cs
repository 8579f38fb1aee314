/*
 * Code-behind for the notifications management page: it marks its own menu icon as active, decides
 * on each appearance whether the menu shows the order and turn entries based on configuration
 * parameters, and asks the shared view model to update notifications when the page disappears.
 */
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsManagePage
    {
        private MainViewModel mainViewModel;

        public NotificationsManagePage()
        {
            InitializeComponent();

            // This is fetched once here and reused by both lifecycle handlers below.
            mainViewModel = MainViewModel.GetInstance();

            mnuMainMenu.SelectIconActive(EnumPages.NotificationsManagePage);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            #region Valor-ParametroCarritoCompraActivo
            var valueOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParameterBoolShoppingConfig);
            // Only the exact string "1" shows the order entry; any other value hides it.
            mnuMainMenu.IsOrderVisible = valueOrder.Equals("1");
            #endregion

            #region Valor-ParametroTurnoMedicoActivo
            var valueUseLocal = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParameterBoolConfigAutomationConfig);
            // A local flag of "1" reads the turn value from locally held parameters; anything else
            // awaits an API fetch before the menu is updated.
            var valueTurn = valueUseLocal.Equals("1") ?
                mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParameterBoolAutomationConfig) :
                await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ParameterBoolAutomationConfig);

            mnuMainMenu.IsTurnVisible = valueTurn.Equals("1");
            #endregion
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            // Because the handler is async void, this update finishes after the framework's call
            // returns.
            await mainViewModel.NotificationsManage.UpdateNotifications();
        }
    }
}
