/*
 * Routes a menu selection to a screen. The command parameter becomes an integer, a new view model
 * for that screen is stored on the shared MainViewModel singleton, and the matching page is
 * pushed. An activity indicator stays visible until the chosen branch finishes.
 */
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using AppMedicamentos.Views.Turns;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class ItemsViewModel : Item
    {
        public IAnalyticsService analyticsService;
        public ICommand ItemSelectedCommand => new Command(GetItemSelected);

        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        public ItemsViewModel()
        {

            this.analyticsService = DependencyService.Get<IAnalyticsService>();

        }

        /// <summary>
        /// A boxed int or a numeric string both work, so "2" converts to 2 and opens order status.
        /// Values outside 1 to 5 match no case, so only the indicator toggles.
        /// </summary>
        private async void GetItemSelected(object obj)
        {
            AppMedicamentos.Helpers.MessagesHelper.LoadActivityIndicator(true);

            switch (Convert.ToInt32(obj))
            {
                case 1:
                    // The view model is initialized before its page is pushed, so the page finds
                    // its data ready.
                    MainViewModel.GetInstance().OrderStart = new Orders.OrderStartViewModel();
                    await MainViewModel.GetInstance().OrderStart.InitializeViewModel();
                    await OpenPage(new OrderStartPage());
                    break;
                case 2:
                    MainViewModel.GetInstance().OrderStatus = new OrderStatusViewModel();
                    await MainViewModel.GetInstance().OrderStatus.InitializeViewModel();
                    await OpenPage(new OrderStatusPage());
                    break;
                case 3:
                    // Opens the configured site address outside the app instead of pushing a page.
                    Device.OpenUri(new Uri(MainViewModel.GetInstance().Parameters.GetValueByKey(EnumKeyConfigApp.UrlSite)));
                    break;
                case 4:
                    MainViewModel.GetInstance().Turn = new TurnViewModel();
                    await OpenPage(new TurnPage());
                    break;
                case 5:
                    MainViewModel.GetInstance().AdminProfile = new AdminProfileViewModel();
                    await OpenPage(new AdminProfilePage());
                    break;
            }

            AppMedicamentos.Helpers.MessagesHelper.LoadActivityIndicator(false);

        }

        /// <summary>
        /// Each navigating branch pushes through this helper, and the true argument asks for an
        /// animated push.
        /// </summary>
        private async Task OpenPage(Page pageToPush)
        {
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(pageToPush, true);
        }
    }
}
