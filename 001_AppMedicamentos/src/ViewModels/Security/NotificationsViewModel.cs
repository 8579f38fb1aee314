/*
 * Loads the list of notifications for the signed-in user and opens the notification settings
 * screen. InitializeViewModel gets a token, formats the list URL with the user's identification
 * type and number, and replaces NotificationsList with the result. It returns false on any failure
 * after logging it and showing a message. OpenManage creates a NotificationsManageViewModel on the
 * shared MainViewModel. It pushes the settings page only when that view model's initialization
 * reports success.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models.Security;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Views.Security;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Security
{
    /// <summary>
    /// Class NotificationsViewModel.
    /// Implements the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class NotificationsViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// The main view model
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// The API service
        /// </summary>
        private readonly ApiService apiService;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the open manage command.
        /// </summary>
        /// <value>The open manage command.</value>
        public ICommand OpenManageCommand
        {
            // Each read builds a new Command wrapping the async void OpenManage.
            get { return new Command(OpenManage); }
        }

        /// <summary>
        /// The notifications list
        /// </summary>
        private ObservableCollection<NotificationModel> notificationsList;
        /// <summary>
        /// Gets or sets the notifications list.
        /// </summary>
        /// <value>The notifications list.</value>
        public ObservableCollection<NotificationModel> NotificationsList
        {
            get => notificationsList;
            set => SetProperty(ref notificationsList, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsViewModel" /> class.
        /// </summary>
        public NotificationsViewModel()
        {
            // The ApiService and URL set created here are shared with Log.
            mainViewModel = MainViewModel.GetInstance();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);
        }

        /// <summary>
        /// Inicializates the view model.
        /// </summary>
        public async Task<bool> InitializeViewModel()
        {
            bool isOk = true;
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // The token is requested with the notification URL parameter. A second parameter,
                // read below, supplies the list endpoint.
                var url = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.UrlNotificationHomologation);
                var _token = await apiService.GetToken(url);

                url = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.UrlListNotificationHomologation);
                // The stored list URL is a format string; its first placeholder gets the
                // identification type and its second the identification number.
                url = string.Format(url, mainViewModel.UserInfo.IdentificationType, mainViewModel.UserInfo.Identification);

                var response = await apiService.GetWithParameters<APIResultNotification>(url, _token);

                // A direct cast: if Result is some other type it throws, and a null list makes the
                // collection constructor throw. Both cases end in the catch.
                var _apiResult = (APIResultNotification)response.Result;

                // The whole collection is replaced rather than changed item by item, so
                // SetProperty raises one change notification for the new list.
                NotificationsList = new ObservableCollection<NotificationModel>(_apiResult.Notifications);
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error NotificationsViewModel/InitializeViewModel Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                isOk = false;
            }
            // Runs after the catch too, so the indicator is turned off whether or not loading
            // failed.
            MessagesHelper.LoadActivityIndicator(false);
            return isOk;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Opens the manage.
        /// </summary>
        private async void OpenManage(object obj)
        {
            try
            {
                // The new view model is stored on MainViewModel before its initialization runs, so
                // the page pushed next finds it already loaded.
                mainViewModel.NotificationsManage = new NotificationsManageViewModel();
                // When initialization returns false, it has already shown its own error, so
                // nothing is pushed and the user stays on this page.
                if (await mainViewModel.NotificationsManage.InitializeViewModel())
                {
                    await mainViewModel.NavigationHandler.PushAsync(new NotificationsManagePage(), true);
                }
            }
            catch (Exception e)
            {
                // Catches failures from the push itself. The activity indicator is turned on and
                // off by InitializeViewModel, not here.
                await Log.TraceLogError("Error NotificationsViewModel/OpenManage Method", e);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }

        }
        #endregion
    }
}
