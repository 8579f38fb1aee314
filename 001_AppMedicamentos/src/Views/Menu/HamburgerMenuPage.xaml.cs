/*
 * Hosts the app's side menu and its detail area. The constructor sets the detail to a navigation
 * stack rooted at the home page, colored from two application resources. The selection handler
 * turns each chosen menu entry into an action. Most entries store a new view model on the shared
 * MainViewModel singleton and then push the matching page through its NavigationHandler. Two
 * entries show a message from the content service instead of navigating, one opens a configured
 * URI, and closing the session resets login state and replaces the app's main page.
 */
using System;
using AppMedicamentos.ViewModels;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Soporte.Framework.Enumerators;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppMedicamentos.Views.Security;
using AppMedicamentos.Helpers;
using AppMedicamentos.Soporte.Framework.Helpers;
using AppMedicamentos.Views.Turns;
using AppMedicamentos.Models;
using AppMedicamentos.Interface;
using AppMedicamentos.Services;

namespace AppMedicamentos.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HamburgerMenuPage : MasterDetailPage
    {
        /// <summary>
        /// Used only to fetch the message text shown for menu entries that open no page.
        /// </summary>
        private readonly IApiContentManagerService contentService;

        public HamburgerMenuPage()
        {
            contentService = new ApiContentManagerService();

            this.InitializeComponent();

            // Both keys must exist in the application resources, and their string values are
            // passed to Color.FromHex for the bar colors.
            var navigationPrimary = Application.Current.Resources["NavigationPrimary"].ToString();
            var blueDark = Application.Current.Resources["BlueDark"].ToString();

            NavigationPage navigationPage = new NavigationPage(new HomePage())
            {
                BarBackgroundColor = Color.FromHex(blueDark),
                BarTextColor = Color.FromHex(navigationPrimary)
            };

            // The detail starts as a navigation stack whose root is HomePage.
            Detail = navigationPage;
        }

        private async void ListMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selections that are not a MenuModel fail this cast and are ignored.
            var item = e.SelectedItem as MenuModel;
            // Clearing the selection below raises ItemSelected again with a null item, which this
            // check skips. Clearing it also lets the same entry be picked again. Closing the menu
            // happens before any action runs.
            if (item != null)
            {
                ((ListView)sender).SelectedItem = null;
                IsPresented = false;

                switch (item.Page)
                {
                    // The home entry does nothing beyond closing the menu.
                    case EnumPages.MainPage:
                        return;

                    case EnumPages.TestPage:
                        // The singleton's TestPage is replaced with a new view model before the
                        // page is pushed, so no earlier instance is reused.
                        MainViewModel.GetInstance().TestPage = new TestViewModel();
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new TestPage());
                        break;

                    case EnumPages.QualifyService:
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new QualifyServicePage());
                        break;

                    case EnumPages.OrderMake:
                        MainViewModel.GetInstance().OrderMake = new OrderMakeViewModel();
                        // The order view model's InitializatePage is awaited before the push, so
                        // the page is shown only after that call completes.
                        await MainViewModel.GetInstance().OrderMake.InitializatePage();
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderMakePage());
                        break;

                    case EnumPages.WhoCreate:
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new WhoCreatePage());
                        break;

                    case EnumPages.OrderQuery:
                        // Instead of opening a page, this entry fetches the content message with
                        // the DevelopMsg id and shows its Content in a dialog. ReportAdverseEvent
                        // below does the same.
                        MessageCMSModel message = await contentService.GetContentMessage((int)EnumCMSMessagesResources.DevelopMsg);
                        await MessagesHelper.ShowMessage(message.Content, "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                        break;

                    case EnumPages.OrderStatus:
                        MainViewModel.GetInstance().OrderStatus = new OrderStatusViewModel();
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderStatusPage());
                        break;

                    case EnumPages.ReportAdverseEvent:
                        message = await contentService.GetContentMessage((int)EnumCMSMessagesResources.DevelopMsg);
                        await MessagesHelper.ShowMessage(message.Content, "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                        break;

                    case EnumPages.ChangePassword:
                        MainViewModel.GetInstance().AdminProfile = new AdminProfileViewModel();
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new AdminProfilePage());
                        break;

                    case EnumPages.ViewInformationApp:
                        // Opens the value stored under KeyPlayStore. The Uri constructor throws if
                        // that value is not an absolute URI.
                        Device.OpenUri(new Uri(MainViewModel.GetInstance().Parameters.GetValueByKey(EnumKeyConfigApp.KeyPlayStore)));
                        break;

                    case EnumPages.Turn:
                        MainViewModel.GetInstance().Turn = new TurnViewModel();
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(new TurnPage());
                        break;

                    case EnumPages.CloseSession:

                        // Asks for confirmation, and choosing No leaves the session as it is.
                        bool response = await Application.Current.MainPage.DisplayAlert("Alerta", "¿Desea cerrar la sesión?", "Sí", "No");

                        if (response)
                        {
                            // The activity indicator covers the whole logout. The session is
                            // closed through the current login view model, then stored
                            // configuration is deleted. A new LoginViewModel replaces the old one
                            // before the login page becomes the main page, which discards this
                            // menu page.
                            MessagesHelper.LoadActivityIndicator(true);
                            await MainViewModel.GetInstance().Login.CloseSession();
                            MainViewModel.GetInstance().ConfigurationApp.DeleteConfig();
                            MainViewModel.GetInstance().Login = new LoginViewModel();
                            Application.Current.MainPage = new NavigationPage(new LoginPage());
                            MessagesHelper.LoadActivityIndicator(false);
                        }
                        break;
                }
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

        }
    }
}
