/*
 * Handles a tap on one entry of the account menu, where the entry's EnumPages value, passed as the
 * command parameter, decides what happens. Most cases build a fresh view model, store it on the
 * shared MainViewModel, initialize it and then push the matching page through
 * MainViewModel.NavigationHandler. The logout case works differently. It asks for confirmation
 * with a message text fetched by name and, if the user accepts, ends the session and swaps the
 * application's root page for the login page.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using AppMedicamentos.ViewModels.Configuration;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.ViewModels.Security;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using AppMedicamentos.Views.Turns;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class AdminProfileItemViewModel : AdminProfileItemModel
    {
        #region CommandProperties
        /// <summary>
        /// Used only by the logout case, to fetch the confirmation text stored under the name
        /// CONFIRMAR_CERRAR_SESION.
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        /// <summary>
        /// Gets the item selected by the current entity
        /// </summary>
        public ICommand ItemSelectedCommand => new Command(ItemSelected);

        #endregion

        #region Directives
        /// <summary>
        /// Read once when the item is constructed. Every case below writes the next page's view
        /// model onto this shared instance before pushing the page.
        /// </summary>
        private MainViewModel mainViewModel = MainViewModel.GetInstance();
        #endregion
        #region Methods
        /// <summary>
        /// Event that is fired when an Admin Menu is selected, take the page to follow
        /// </summary>
        /// <param name="obj">Page to follow</param>
        private async void ItemSelected(object obj)
        {
            // The parameter must be a boxed EnumPages value; null or another boxed type makes this
            // cast throw.
            EnumPages pageToPush = (EnumPages)obj;
            switch (pageToPush)
            {
                case EnumPages.CerrarSesion:
                    MessagesHelper.LoadActivityIndicator(true);
                    var messageLogOut = await contentService.GetMessageByName("CONFIRMAR_CERRAR_SESION");
                    var option = await MessagesHelper.ConfirmMessage("Alerta", messageLogOut.Content, "Sí", "No");

                    if (option)
                    {
                        // The session is closed through the current Login view model, and
                        // DeleteConfig runs, before Login is replaced by a new LoginViewModel.
                        await mainViewModel.Login.CloseSession();
                        mainViewModel.ConfigurationApp.DeleteConfig();
                        mainViewModel.Login = new LoginViewModel();
                        // Assigning a new NavigationPage as MainPage discards the current
                        // navigation stack, so the user cannot go back into the account screens.
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                    }
                    // Runs whether or not the user confirmed, so declining also hides the
                    // indicator.
                    MessagesHelper.LoadActivityIndicator(false);

                    break;
                // This value opens ProfileManagementPage, not AccountEditPage; the menu entry
                // carrying it is titled Mis ubicaciones.
                case EnumPages.AccountEditPage:
                    mainViewModel.ProfileManagement = new ProfileManagementViewModel();
                    await mainViewModel.ProfileManagement.InitializeViewModel();
                    await mainViewModel.NavigationHandler.PushAsync(new ProfileManagementPage(), true);
                    break;
                case EnumPages.NotificationsPage:
                    mainViewModel.Notifications = new NotificationsViewModel();
                    var notifications = await mainViewModel.Notifications.InitializeViewModel();
                    // The page is pushed only when InitializeViewModel reports true; otherwise the
                    // user stays on the menu.
                    if (notifications)
                    {
                        await mainViewModel.NavigationHandler.PushAsync(new NotificationsPage(), true);
                    }
                    break;
                case EnumPages.NotificationsManagePage:
                    mainViewModel.NotificationsManage = new NotificationsManageViewModel();
                    var notificationsManage = await mainViewModel.NotificationsManage.InitializeViewModel();
                    // Same rule as the notifications case: nothing is pushed when initialization
                    // returns false.
                    if (notificationsManage)
                    {
                        await mainViewModel.NavigationHandler.PushAsync(new NotificationsManagePage(), true);
                    }
                    break;
                case EnumPages.OrdersStatusPage:
                    MessagesHelper.LoadActivityIndicator(true);
                    mainViewModel.OrderStatus = new OrderStatusViewModel();
                    await mainViewModel.OrderStatus.InitializeViewModel();
                    await mainViewModel.NavigationHandler.PushAsync(new OrderStatusPage(), true);
                    MessagesHelper.LoadActivityIndicator(false);
                    break;
                case EnumPages.TurnPage:
                    MessagesHelper.LoadActivityIndicator(true);
                    // Unlike the order-status case, the turn view model is not initialized before
                    // its page is pushed.
                    mainViewModel.Turn = new TurnViewModel();
                    await mainViewModel.NavigationHandler.PushAsync(new TurnPage(), true);
                    MessagesHelper.LoadActivityIndicator(false);
                    break;
                // Selecting this value, or any value without a case, leaves the screen unchanged.
                case EnumPages.InstructiveVideosPage:
                    break;
            }
        }
        #endregion
    }
}
