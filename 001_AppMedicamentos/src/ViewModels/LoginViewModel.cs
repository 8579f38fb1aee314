/*
 * Drives the login screen. It checks the entered fields, then calls the identity API in a fixed
 * chain: an application token, authentication with identification and password, the session, and
 * the user record, each step needing data from the one before. It then looks up the matching
 * patient record and fills its blanks from the user record. Then it either stores the user on the
 * shared MainViewModel and switches to the home page, or opens the patient form. A failure at any
 * step logs a failed-login analytics event, shows an alert and stops, and CloseSession later
 * reuses the stored token id to log out.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Security;
using Com.OneSignal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// Bound to the login page; Identification, Password and IdentificationTypesSelected are the
    /// inputs checked by ValidFields and combined into the authentication username.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        #region KeyElements

        /// <summary>
        /// Keys of the dictionary that ValidateInfoPatient builds and Login reads back, so both
        /// sides must use these same constants.
        /// </summary>
        private const String KEYPAR_PATIENT_MODIFICATED = "Modificado";
        private const String KEYPAR_PATIENT_OK = "PatientOK";
        private const String KEYPAR_PATIENT_MODEL = "PatientModel";
        private const String KEYPAR_PATIENT_EXISTS = "PatientExists";

        #endregion KeyElements

        #region Properties

        string identification;
        public string Identification
        {
            get { return identification; }
            set { SetProperty(ref identification, value); }
        }

        string password;
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        /// <summary>
        /// Filled once by the constructor from ValuesList; this setter raises no change
        /// notification, unlike the other input properties.
        /// </summary>
        List<IdentificationTypeModel> identificationTypes;
        public List<IdentificationTypeModel> IdentificationTypes
        {
            get { return identificationTypes; }
            set { identificationTypes = value; }
        }

        IdentificationTypeModel identificationTypesSelected;
        public IdentificationTypeModel IdentificationTypesSelected
        {
            get { return identificationTypesSelected; }
            set { SetProperty(ref identificationTypesSelected, value); }
        }

        /// <summary>
        /// Token id returned by authentication; set by Login and read by CloseSession, which
        /// fetches a fresh one only when this is empty.
        /// </summary>
        public string TokenAuthenticationId { get; set; }

        #endregion Properties

        private readonly ApiService apiService;

        /// <summary>
        /// Each access builds a new Command around the same handler; the other command properties
        /// below work the same way.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new Command(Login);
            }
        }

        public ICommand AccountCreateCommand
        {
            get
            {
                return new Command<object>(AccountCreate);
            }
        }

        public ICommand AccountForgotCommand
        {
            get
            {
                return new Command<object>(AccountForgot);
            }
        }

        public ICommand RequiredFieldsAlertCommand
        {
            get
            {
                return new Command<object>(RequiredFieldsAlert);

            }
        }

        /// <summary>
        /// Fixed alert for missing required fields; Login's own field check shows the
        /// server-provided INGRESO_FALLIDO message instead.
        /// </summary>
        private async void RequiredFieldsAlert(object obj)
        {
            await Application.Current.MainPage.DisplayAlert("Alerta", "Por favor ingrese todos los campos obligatorios", "Aceptar");
        }
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        /// <summary>
        /// Loads the identification types, creates the API client and analytics service, and
        /// replaces the shared menu view model with a new one.
        /// </summary>
        public LoginViewModel()
        {
            IdentificationTypeLoad();
            apiService = new ApiService();
            analyticsService = DependencyService.Get<IAnalyticsService>();
            _urls = new UrlMedicamentos();
            MainViewModel.GetInstance().Menu = new MenuViewModel();
        }

        /// <summary>
        /// Replaces the shared parameters view model, reads the forgot-password link from the
        /// configuration API and opens it outside the app.
        /// </summary>
        async void AccountForgot(object obj)
        {
            MainViewModel.GetInstance().Parameters = new Configuration.ParameterViewModel();
            String hrefForgotPassword = await MainViewModel.GetInstance().Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.APP_MEDICAMENTOS_OLVIDO_CONTRASENA);

            Device.OpenUri(new Uri(hrefForgotPassword));
        }

        async void AccountCreate(object obj)
        {

            // The account page opens only when the connection check succeeds; otherwise the
            // check's own message is shown.
            APIResponse CheckConnection = await apiService.CheckConnection();
            if (!CheckConnection.IsSuccess)
            {
                await MessagesHelper.ShowMessage(CheckConnection.Message, "Alerta", "Aceptar");
                return;
            }
            MainViewModel.GetInstance().Account = new AccountViewModel(false);
            await (Application.Current.MainPage).Navigation.PushAsync(new AccountCreatePage());
        }
        private void IdentificationTypeLoad()
        {
            IdentificationTypes = ValuesList.GetIdentificationTypes().ToList();
        }
        /// <summary>
        /// Runs behind the activity indicator; the finally block hides it on every path, including
        /// each early return and the catch.
        /// </summary>
        async void Login()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                #region Validate Fields

                // Missing fields use the content-service message INGRESO_FALLIDO, the same text
                // shown later for rejected credentials.
                bool isValid = ValidFields();
                String messageDefault = String.Empty;
                if (!isValid)
                {
                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                    messageDefault = (await contentService.GetMessageByName("INGRESO_FALLIDO")).Content;
                    await Application.Current.MainPage.DisplayAlert("Alerta", messageDefault, "Aceptar");
                    return;
                }

                #endregion Validate Fields
                #region Validate Token

                // Application-level bearer token; every identity call below sends it, while the
                // user-specific token id travels in custom headers.
                var responseToken = await apiService.GetToken(_urls.URL_BASE_USERIDENTITY, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
                if (!responseToken.IsSuccess)
                {
                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                #endregion Validate Token
                #region Validate Authenticate

                // The username joins identification and type id with an underscore, e.g.
                // identification 123 with type Id 1 gives 123_1.
                String usernmame = String.Format("{0}_{1}", Identification, IdentificationTypesSelected.Id);
                String password = Password;
                Dictionary<String, Object> dictCustomHeaders = new Dictionary<String, Object>();
                dictCustomHeaders.Add("x-username", usernmame);
                dictCustomHeaders.Add("x-password", password);

                var result = await apiService.Get<APIResultAuthenticate>(_urls.URL_BASE_USERIDENTITY, _urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    _urls.CONTROLLER_USERS_USERIDENTITY, _urls.TYPE_TOKEN_BEARER, responseToken.Result.ToString(), dictCustomHeaders, null, null);

                if (!result.IsSuccess)
                {
                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                // Every result entry must carry code 100; a single other code counts as rejected
                // credentials. An empty list passes, because Any returns false.
                if ((result.Result as APIResultAuthenticate).Result.Any(a => !a.Codigo.Equals("100")))
                {
                    messageDefault = (await contentService.GetMessageByName("INGRESO_FALLIDO")).Content;
                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                    await Application.Current.MainPage.DisplayAlert("Alerta", messageDefault, "Aceptar");
                    return;
                }

                var resulTokenAuthenticate = (result.Result as APIResultAuthenticate);
                // Kept on the view model for the session and user calls below and for a later
                // CloseSession.
                TokenAuthenticationId = resulTokenAuthenticate.Authenticate.TokenId;

                #endregion Validate Authenticate
                #region Validate Session

                dictCustomHeaders = new Dictionary<String, Object>();
                dictCustomHeaders.Add("x-tokenid", TokenAuthenticationId);

                // The session lookup sends the token id under x-tokenid; the session it returns
                // supplies the id needed by the user lookup.
                result = await apiService.Get<APIResultUserSession>(_urls.URL_BASE_USERIDENTITY, _urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    _urls.CONTROLLER_USERS_SESSION_USERIDENTITY, _urls.TYPE_TOKEN_BEARER, responseToken.Result.ToString(),
                    dictCustomHeaders, null, null);

                if (!result.IsSuccess)
                {
                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                #endregion Validate Session
                #region Validate Users

                var resultSession = (result.Result as APIResultUserSession);

                dictCustomHeaders = new Dictionary<String, Object>();
                dictCustomHeaders.Add("x-tokenid", resulTokenAuthenticate.Authenticate.TokenId);

                // The session id from the previous step goes in as the final argument, with the
                // same token id header.
                result = await apiService.Get<APIResultUser>(_urls.URL_BASE_USERIDENTITY, _urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    _urls.CONTROLLER_USERS_GET_USERIDENTITY, _urls.TYPE_TOKEN_BEARER, responseToken.Result.ToString(),
                    dictCustomHeaders, null, resultSession.UserSession.Id);

                if (!result.IsSuccess)
                {
                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                #endregion Validate Users
                #region Validate Exist User in Patients

                var resulUser = (result.Result as APIResultUser);
                // Null when the patient service reports any code other than 100 or returns no
                // patients; an exception here ends in the catch below.
                PatientModel patient = await ValidExistPatient(resulUser.Users);
                // Copies the token id onto the user model, which later becomes the shared
                // UserInfo.
                resulUser.Users.TokenAuthenticationId = TokenAuthenticationId;

                // ValidateInfoPatient adds all four keys on both of its branches, so each
                // TryGetValue succeeds and the bool casts unbox stored values.
                var resultP = ValidateInfoPatient(patient, resulUser.Users);

                bool patientExists, patientUpdate, existPatient;
                Object existPatientPart, patientUpdatePart, patientOKPart, patientPart;

                resultP.TryGetValue(KEYPAR_PATIENT_OK, out patientOKPart);
                resultP.TryGetValue(KEYPAR_PATIENT_MODIFICATED, out patientUpdatePart);
                resultP.TryGetValue(KEYPAR_PATIENT_MODEL, out patientPart);
                resultP.TryGetValue(KEYPAR_PATIENT_EXISTS, out existPatientPart);

                patientUpdate = (bool)patientUpdatePart;
                patientExists = (bool)patientOKPart;
                existPatient = (bool)existPatientPart;
                patient = patientPart as PatientModel;

                // Home opens only when a patient record was found and, after its blanks were
                // filled, has name, surname, phone and email; otherwise the patient form opens.
                if (existPatient && patientExists)
                {
                    if (patientUpdate)
                    {
                        // Sends the filled-in fields back to the patient service; login goes on
                        // without waiting for it, and its errors are caught inside
                        // UpdatePatientInfo.
                        UpdatePatientInfo(patient);
                    }

                    // Patient data overrides the identity user record for these fields before the
                    // user becomes the shared UserInfo.
                    resulUser.Users.Birthday = patient.Birthdate;
                    resulUser.Users.Cellphone = patient.Phone;
                    resulUser.Users.Email = patient.Email;
                    resulUser.Users.GivenName = patient.Name;
                    resulUser.Users.SurnNames = patient.Surname;
                    resulUser.Users.EmailTurn = patient.EmailTurn;
                    MainViewModel.GetInstance().UserInfo = resulUser.Users;

                    #endregion Validate Exist User in Patients
                    #region OneSignals

                    // The home view model is created before HomePage is shown, and initialized
                    // only after the page switch and the success event.
                    MainViewModel.GetInstance().Home = new HomeViewModel();

                    // Removes the previous user_id tag, then tags the device with this user's id
                    // and turns on push subscription.
                    OneSignal.Current.DeleteTag("user_id");

                    OneSignal.Current.SendTag(String.Format("user_id", MainViewModel.GetInstance().UserInfo.UserID), MainViewModel.GetInstance().UserInfo.UserID);
                    OneSignal.Current.SetSubscription(true);

                    #endregion OneSignals
                    #region Save Config Main

                    // Persists the shared app configuration before leaving the login page.
                    MainViewModel.GetInstance().ConfigurationApp.SaveConfigFile();

                    #endregion Save Config Main

                    // Replacing MainPage drops the login navigation stack, so back navigation does
                    // not return to the login page.
                    Application.Current.MainPage = new NavigationPage(new HomePage());

                    analyticsService.LogEvent("login", "Login", "Ingreso_Login_Exitoso");
                    await MainViewModel.GetInstance().Home.InitializateViewModel();
                }
                else
                {
                    // The patient form receives the filled or newly built patient, the token id
                    // and whether a record already exists.
                    MainViewModel.GetInstance().Patient = new PatientViewModel(patient, TokenAuthenticationId, existPatient);
                    await (Application.Current.MainPage).Navigation.PushAsync(new PatientCreatePage());
                }
            }
            catch (Exception)
            {
                // Any exception from the steps above ends in the generic error alert and a
                // failed-login event.
                analyticsService.LogEvent("login", "Login", "Ingreso_Login_Fallido");
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Builds a copy with the patient's fields and a fixed channel value, gets a
        /// patient-service token and PUTs the copy; any exception is swallowed here.
        /// </summary>
        private async Task UpdatePatientInfo(PatientModel patient)
        {
            try
            {
                PatientModel modelPatient = new PatientModel
                {
                    TypeIdentification = patient.TypeIdentification,
                    Identification = patient.Identification,
                    Name = patient.Name,
                    Surname = patient.Surname,
                    Email = patient.Email,
                    Phone = patient.Phone,
                    Channel = "VALLANO",
                    EmailTurn = patient.EmailTurn
                };

                var responseToken = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY, _urls.USER_NAME, _urls.PASSWORD);
                var response = await apiService.Put<PatientModel, Resultado>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                    _urls.CONTROLLER_PATIENT_UPDATE, _urls.TYPE_TOKEN_BEARER, responseToken, modelPatient, null, null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Mutates the given patient, filling an empty email, phone, name or surname from the user
        /// record, and sets Modificado when anything was filled. PatientOK is true only if all four
        /// end up non-empty; e.g. an empty phone with an empty user cellphone gives Modificado true
        /// but PatientOK false. A null patient yields a new model holding only identification and
        /// type, with PatientExists false and both flags false.
        /// </summary>
        private Dictionary<String, Object> ValidateInfoPatient(PatientModel patient, UserModel users)
        {
            bool patientUpdate = false;
            bool patientExists = false;
            Dictionary<String, Object> pair = new Dictionary<String, Object>();
            if (patient != null)
            {
                if (String.IsNullOrEmpty(patient.Email))
                {
                    patient.Email = users.Email;
                    patientUpdate = true;
                }
                if (String.IsNullOrEmpty(patient.Phone))
                {
                    patient.Phone = users.Cellphone;
                    patientUpdate = true;
                }
                if (String.IsNullOrEmpty(patient.Name))
                {
                    patient.Name = users.GivenName;
                    patientUpdate = true;
                }
                if (String.IsNullOrEmpty(patient.Surname))
                {
                    patient.Surname = users.SurnNames;
                    patientUpdate = true;
                }

                patientExists = !String.IsNullOrEmpty(patient.Surname) && !String.IsNullOrEmpty(patient.Name) && !String.IsNullOrEmpty(patient.Phone) && !String.IsNullOrEmpty(patient.Email) ? true : false;
                pair.Add(KEYPAR_PATIENT_EXISTS, true);
            }
            else
            {
                patient = new PatientModel
                {
                    Identification = users.Identification,
                    TypeIdentification = users.IdentificationType
                };
                pair.Add(KEYPAR_PATIENT_EXISTS, false);
            }

            pair.Add(KEYPAR_PATIENT_MODIFICATED, patientUpdate);
            pair.Add(KEYPAR_PATIENT_OK, patientExists);
            pair.Add(KEYPAR_PATIENT_MODEL, patient);

            return pair;
        }

        /// <summary>
        /// Queries the patient service with identification type and number formatted into the
        /// parameter template. Returns null on any code other than 100, otherwise the first
        /// patient, or null when the list is empty.
        /// </summary>
        private async Task<PatientModel> ValidExistPatient(UserModel users)
        {
            PatientModel patient = new PatientModel();

            var responseToken = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY, _urls.USER_NAME, _urls.PASSWORD);

            var result = await apiService.GetWithParameters<APIResultPatient>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                _urls.CONTROLLER_VALID_PATIENT, _urls.TYPE_TOKEN_BEARER, responseToken, String.Format(_urls.CONTROLLER_VALID_PARAMETERS_PATIENT, users.IdentificationType, users.Identification));

            var resultPatient = result.Result as APIResultPatient;
            if (resultPatient.Results.Any(a => !a.Codigo.Equals("100")))
            {
                patient = null;
            }
            else
            {
                patient = resultPatient.Patients.FirstOrDefault();
            }

            return patient;
        }

        /// <summary>
        /// Posts a new patient built from the user record; true only when the call succeeds and the
        /// returned code is 100.
        /// </summary>
        private async Task<bool> CreatePatient(UserModel users)
        {
            var responseToken = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY, _urls.USER_NAME, _urls.PASSWORD);
            PatientModel modelPatient = new PatientModel
            {
                Email = users.Email,
                Name = users.GivenName,
                Surname = users.SurnNames,
                TypeIdentification = users.IdentificationType,
                Identification = users.Identification,
                Phone = users.Cellphone,
                Channel = "VALLANO"
            };
            var response = await apiService.Post<PatientModel, Resultado>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                _urls.CONTROLLER_PATIENT_CREATE_USERIDENTITY, _urls.TYPE_TOKEN_BEARER, responseToken, modelPatient);

            if (!response.IsSuccess)
            {
                return false;
            }

            if (!(response.Result as Resultado).Codigo.Equals("100"))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Type, identification and password are all required; every check runs, and any missing
        /// one makes the result false.
        /// </summary>
        private bool ValidFields()
        {
            bool isValid = true;
            if (IdentificationTypesSelected == null)
            {
                isValid = false;
            }

            if (String.IsNullOrEmpty(Identification))
            {
                isValid = false;
            }

            if (String.IsNullOrEmpty(Password))
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Repeats the authentication call with the given bearer token. Returns the token id, or an
        /// empty string after showing an alert when the call fails or a code other than 100 comes
        /// back.
        /// </summary>
        private async Task<String> GetTokenAuthentication(String token)
        {
            String tokenId = String.Empty;

            String usernmame = String.Format("{0}_{1}", Identification, IdentificationTypesSelected.Id);
            String password = Password;
            Dictionary<String, Object> dictCustomHeaders = new Dictionary<String, Object>();
            dictCustomHeaders.Add("x-username", usernmame);
            dictCustomHeaders.Add("x-password", password);

            var result = await apiService.Get<APIResultAuthenticate>(_urls.URL_BASE_USERIDENTITY, _urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                                _urls.CONTROLLER_USERS_USERIDENTITY, _urls.TYPE_TOKEN_BEARER, token, dictCustomHeaders, null, null);

            if (!result.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            else
            {
                if ((result.Result as APIResultAuthenticate).Result.Any(a => !a.Codigo.Equals("100")))
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "Usuario y/o contraseña no validos", "Aceptar");
                }
                else
                {
                    var resulTokenAuthenticate = (result.Result as APIResultAuthenticate);
                    tokenId = resulTokenAuthenticate.Authenticate.TokenId;
                }
            }
            return tokenId;
        }

        /// <summary>
        /// Logs out through a DELETE call that carries the token id under iplanetDirectoryPro,
        /// authenticating again first when no token id is stored. True only when the app token, the
        /// call and all result codes succeed, and the success alert appears only then; any
        /// exception returns false.
        /// </summary>
        public async Task<bool> CloseSession()
        {
            bool flagOk = true;
            try
            {
                var responseToken = await apiService.GetToken(_urls.URL_BASE_USERIDENTITY, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
                if (!responseToken.IsSuccess)
                {
                    flagOk = false;
                    return flagOk;
                }

                Dictionary<String, Object> dictCustomHeaders = new Dictionary<String, Object>();
                if (String.IsNullOrEmpty(TokenAuthenticationId))
                {
                    TokenAuthenticationId = await GetTokenAuthentication(responseToken.Result.ToString());
                }

                dictCustomHeaders.Add("iplanetDirectoryPro", TokenAuthenticationId);

                var result = await apiService.Delete<APIResultCloseSession>(_urls.URL_BASE_USERIDENTITY, _urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    _urls.CONTROLLER_LOGOUT_USERIDENTITY, _urls.TYPE_TOKEN_BEARER, responseToken.Result.ToString(), dictCustomHeaders);

                if (!result.IsSuccess)
                {
                    flagOk = false;
                    return flagOk;
                }

                if ((result.Result as APIResultCloseSession).Result.Any(a => !a.Codigo.Equals("100")))
                {
                    flagOk = false;
                    return flagOk;
                }

                flagOk = true;

                await Application.Current.MainPage.DisplayAlert("Exitoso", "La sesión ha sido cerrada con éxito.", "Aceptar");
            }
            catch (Exception)
            {
                flagOk = false;
            }

            return flagOk;
        }
    }
}
