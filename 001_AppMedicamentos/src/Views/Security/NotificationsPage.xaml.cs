/*
 * Shows the notifications page with its menu icon marked active, and on each appearance sets
 * whether the menu's order and turn entries show. Each entry shows only when its configuration
 * flag equals "1".
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        MainViewModel mainViewModel;

        public NotificationsPage()
        {
            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();

            // Done once at construction, not on each appearance.
            mnuMainMenu.SelectIconActive(EnumPages.Notifications);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            var orderValue = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.isOrderActive);
            mnuMainMenu.IsOrderVisible = orderValue.Equals("1");

            var turnValue = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.isCacheParamEnabled);
            // A cache flag of "1" reads the turn flag locally; any other value awaits the API
            // instead.
            turnValue = (turnValue.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.isTurnActive)
                : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.isTurnActive));
            mnuMainMenu.IsTurnVisible = turnValue.Equals("1");
        }
    }
}
