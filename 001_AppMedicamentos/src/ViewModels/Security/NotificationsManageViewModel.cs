/*
 * Loads the signed-in user's notification settings from the patient service into two bindable
 * toggles, and sends them back when asked. InitializeViewModel must run before the page is shown,
 * because it fills ActiveApplication and ActiveTextMessage; it returns false when loading fails so
 * the caller can skip opening the page. UpdateNotifications reads the same two toggles, turns them
 * into "1"/"0" flags, and sends them with a PUT. Both methods get a bearer token first, using the
 * JWT key parameter kept on MainViewModel. Both share one ApiService and one URL set with Log and
 * the content service.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Security;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.APIModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AppMedicamentos.ViewModels.Security
{
    /// <summary>
    /// Class NotificationsManageViewModel.
    /// Implements the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class NotificationsManageViewModel : BaseViewModel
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
        /// <summary>
        /// The content service
        /// </summary>
        private readonly IApiContentManagerService contentService;
        #endregion

        #region Properties
        /// <summary>
        /// The notification by application
        /// </summary>
        private bool activeApplication;
        /// <summary>
        /// Gets or sets the notification by application.
        /// </summary>
        /// <value>The notification by application.</value>
        public bool ActiveApplication
        {
            // Set from the patient's push flag during initialization and read by
            // UpdateNotifications to build the PushNotification value.
            get => activeApplication;
            set => SetProperty(ref activeApplication, value);
        }

        /// <summary>
        /// The notification by text message
        /// </summary>
        private bool activeTextMessage;
        /// <summary>
        /// Gets or sets the notification by text message.
        /// </summary>
        /// <value>The notification by text message.</value>
        public bool ActiveTextMessage
        {
            // Set from the patient's SMS flag during initialization and read by
            // UpdateNotifications to build the SmsNotification value.
            get => activeTextMessage;
            set => SetProperty(ref activeTextMessage, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsManageViewModel" /> class.
        /// </summary>
        public NotificationsManageViewModel()
        {
            // One ApiService and one UrlMedicamentos are created here and passed to Log and the
            // content service, so every call from this view model uses the same instances.
            mainViewModel = MainViewModel.GetInstance();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);
            contentService = new ApiContentManagerService(apiService, _urls);
        }

        /// <summary>
        /// Inicializates the view model.
        /// </summary>
        public async Task<bool> InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);
            bool result = true;
            try
            {
                // The value stored under the JWT key parameter is passed to GetToken; the token it
                // returns authorizes the patient lookup below.
                var url = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.JwtKeyHomologation);
                var _token = await apiService.GetToken(url);
                // The query string is _urls.CONTROLLER_VALID_PARAMETERS_PATIENT, formatted with
                // the user's identification type and then the identification number.
                var response = await apiService.GetWithParameters<APIResultPatient>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY, _urls.CONTROLLER_VALID_PATIENT, _urls.TYPE_TOKEN_BEARER, _token,
                    string.Format(_urls.CONTROLLER_VALID_PARAMETERS_PATIENT, mainViewModel.UserInfo.IdentificationType,
                    mainViewModel.UserInfo.Identification));
                // With "as", a result of another type becomes null. The next line then throws, and
                // the catch reports the error and returns false.
                var _apiResult = response.Result as APIResultPatient;

                // Only the first patient returned is used. If the list is empty, FirstOrDefault
                // yields null and the flag reads below throw into the catch.
                PatientModel patientModel = _apiResult.Patients.FirstOrDefault();

                // Only the exact string "1" turns a toggle on; "0" or any other value leaves it
                // off.
                ActiveApplication = patientModel.PushNotification.Equals("1") ? true : false;
                ActiveTextMessage = patientModel.SmsNotification.Equals("1") ? true : false;
                result = true;
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error NotificationsManageViewModel/InitializeViewModel Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                result = false;
            }
            MessagesHelper.LoadActivityIndicator(false);
            return result;
        }

        /// <summary>
        /// Updates the notifications.
        /// </summary>
        public async Task UpdateNotifications()
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // The toggles are written back in the same "1"/"0" form that InitializeViewModel
                // parses, together with the user's identification.
                NotificationsManageModel _model = new NotificationsManageModel { 
                    Identification = mainViewModel.UserInfo.Identification,
                IdentificationType = mainViewModel.UserInfo.IdentificationType,
                PushNotification = ActiveApplication ? "1" : "0",
                SmsNotification = ActiveTextMessage ? "1" : "0"
                };

                var url = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.JwtKeyHomologation);
                var _token = await apiService.GetToken(url);

                // url is reused here: once the token is fetched, it holds the edit-notifications
                // endpoint instead.
                url = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.UrlEditNotificationsHomologation);

                APIResponse response = await apiService.Put<NotificationsManageModel, APIResultRoot>(url, _token, _model);

                // A transport or HTTP failure is logged with response.Message and shown to the
                // user, and the page stays open.
                if (!response.IsSuccess)
                {
                    await Log.TraceLogError($"Error NotificationsManageViewModel/UpdateNotifications Method: {response.Message }", null);
                    await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                }
                else
                {
                    var resRoot = (APIResultRoot)response.Result;
                    // Only the code "100" counts as success. Any other code is logged with its
                    // description, shown as an error, and the page is popped.
                    if (!resRoot.Result.Code.Equals("100"))
                    {
                        await Log.TraceLogError($"Error NotificationsManageViewModel/UpdateNotifications Method: {resRoot.Result.Description}", null);
                        await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                        await mainViewModel.NavigationHandler.PopAsync(true);
                    }
                    else
                    {
                        // On success, the confirmation text comes from the CMS entry
                        // NOTIFICATIONS_UPDATE and is shown as a toast.
                        MessageCMSModel messageCMS = await contentService.GetMessageByName("NOTIFICATIONS_UPDATE");
                        MessagesHelper.Toast(messageCMS.Content);
                    }
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error NotificationsManageViewModel/UpdateNotifications Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            // Reached on every path, because the catch does not rethrow, so the indicator is
            // always turned off.
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion
    }
}
