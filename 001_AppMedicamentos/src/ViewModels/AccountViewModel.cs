/*
 * Drives both the sign-up flow and the profile-edit screen, chosen by the constructor's isEditing
 * flag. The constructor first fills the identification-type list. In edit mode it then copies the
 * shared MainViewModel's UserInfo into the bound fields; otherwise it fetches the password and
 * terms texts from the content service. Sign-up takes two calls on this same instance:
 * ContinueCreate checks personal data and opens the password page, then CreateUser creates the
 * identity user, gets a session token and creates the patient record. UpdateUser sends a PUT for
 * the user and another for the patient, then writes the changes back into MainViewModel's UserInfo
 * and configuration.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Soporte.Framework.Helpers;
using AppMedicamentos.ViewModels.Security;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Security;
using Com.OneSignal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// Clase AccountViewModel
    /// </summary>
    public class AccountViewModel : BaseViewModel
    {
        #region "Variables"

        private string userId;
        private bool isProcessing;
        private string givenName;
        private string surnName;
        private string email;
        private string identification;
        private string cellPhone;
        private string password;
        private string passwordConfirmed;
        private string identificationType;
        private string passwordNote;
        /// <summary>
        /// Text for the terms-and-conditions line. It is only bound here; LoadMessagess does not
        /// set it, and no other shown code does.
        /// </summary>
        private string terminosCondiciones;
        /// <summary>
        /// The five TerminosHabeas fields hold the pieces of the single CMS message
        /// "ACEPTAR_TERMINOS_POLITICAS1", split on '|' by LoadMessagess.
        /// </summary>
        private string terminosHabeas1;
        private string terminosHabeas2;
        private string terminosHabeas3;
        private string terminosHabeas4;
        private string terminosHabeas5;
        /// <summary>
        /// Filled by IdentificationTypeLoad, which the constructor calls before anything else. Both
        /// GetUserValue and the sign-up selection depend on this list.
        /// </summary>
        private ObservableCollection<IdentificationTypeModel> identificationTypes;
        /// <summary>
        /// The sign-up picker's choice. Its Id goes into the identity user and the login name, and
        /// its Code goes to the patient service, so both values must be present once the form is
        /// validated.
        /// </summary>
        private IdentificationTypeModel identificationTypesSelected;
        private readonly ApiService apiService;
        /// <summary>
        /// Made at field initialization, so it already exists when the constructor calls
        /// LoadMessagess.
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        #endregion

        #region "Properties"

        /// <summary>
        /// Propiedad IsProcessing
        /// </summary>
        public bool IsProcessing
        {
            get => this.isProcessing;
            set => this.SetProperty(ref this.isProcessing, value);
        }

        /// <summary>
        /// Propiedad IsEditing
        /// </summary>
        public bool IsEditing { get; set; }

        /// <summary>
        /// Propiedad IdentificationTypes
        /// </summary>
        public ObservableCollection<IdentificationTypeModel> IdentificationTypes
        {
            get => this.identificationTypes;
            set => this.SetProperty(ref this.identificationTypes, value);
        }

        /// <summary>
        /// Propiedad IdentificationTypesSelected
        /// </summary>
        public IdentificationTypeModel IdentificationTypesSelected
        {
            get => this.identificationTypesSelected;
            set => this.SetProperty(ref this.identificationTypesSelected, value);
        }

        /// <summary>
        /// Propiedad GivenName
        /// </summary>
        public string GivenName
        {
            get => this.givenName;
            set => this.SetProperty(ref this.givenName, value);
        }

        /// <summary>
        /// Propiedad SurnName
        /// </summary>
        public string SurnName
        {
            get => this.surnName;
            set => this.SetProperty(ref this.surnName, value);
        }

        /// <summary>
        /// Propiedad Email
        /// </summary>
        public string Email
        {
            get => this.email;
            set => this.SetProperty(ref this.email, value);
        }

        /// <summary>
        /// Propiedad Identification
        /// </summary>
        public string Identification
        {
            get => this.identification;
            set => this.SetProperty(ref this.identification, value);
        }

        /// <summary>
        /// Propiedad CellPhone
        /// </summary>
        public string CellPhone
        {
            get => this.cellPhone;
            set => this.SetProperty(ref this.cellPhone, value);
        }

        /// <summary>
        /// Propiedad Password
        /// </summary>
        public string Password
        {
            get => this.password;
            set => this.SetProperty(ref this.password, value);
        }

        /// <summary>
        /// Propiedad PasswordConfirmed
        /// </summary>
        public string PasswordConfirmed
        {
            get => this.passwordConfirmed;
            set => this.SetProperty(ref this.passwordConfirmed, value);
        }

        /// <summary>
        /// Propiedad IdentificationType
        /// </summary>
        public string IdentificationType
        {
            get => this.identificationType;
            set => this.SetProperty(ref this.identificationType, value);
        }

        /// <summary>
        /// Bound text for the terms line. The shown code never sets it.
        /// </summary>
        public string TerminosCondiciones
        {
            get => terminosCondiciones;
            set => this.SetProperty(ref this.terminosCondiciones, value);
        }     
         
        /// <summary>
        /// The TerminosHabeas1–5 properties notify through SetProperty. LoadMessagess sets them one
        /// after another, so the view may update piece by piece.
        /// </summary>
        public string TerminosHabeas1
        {
            get => terminosHabeas1;
            set => this.SetProperty(ref this.terminosHabeas1, value);
        }

        public string TerminosHabeas2
        {
            get => terminosHabeas2;
            set => this.SetProperty(ref this.terminosHabeas2, value);
        } public string TerminosHabeas4
        {
            get => terminosHabeas4;
            set => this.SetProperty(ref this.terminosHabeas4, value);
        }
        public string TerminosHabeas5
        {
            get => terminosHabeas5;
            set => this.SetProperty(ref this.terminosHabeas5, value);
        }

        public string TerminosHabeas3
        {
            get => terminosHabeas3;
            set => this.SetProperty(ref this.terminosHabeas3, value);
        }

        /// <summary>
        /// Password rules text, loaded from the CMS message "REQUISITOS_CONTRASEÑA". CreateUser
        /// shows the same message when the password structure check fails.
        /// </summary>
        public string PasswordNote
        {
            get => passwordNote;
            set => this.SetProperty(ref this.passwordNote, value);
        }

        /// <summary>
        /// Comando CreateUserCommand
        /// </summary>
        public ICommand CreateUserCommand => new Command(this.CreateUser);

        /// <summary>
        /// Comando ContinueCreateCommand
        /// </summary>
        public ICommand ContinueCreateCommand => new Command(this.ContinueCreate);

        /// <summary>
        /// Comando EditUserCommand
        /// </summary>
        public ICommand EditUserCommand => new Command(this.UpdateUser);

        /// <summary>
        /// Comando ClickHabeasCommand
        /// </summary>
        public ICommand ClickHabeasCommand => new Command(this.ClickHabeas);

        /// <summary>
        /// Comando ClickTerminosCommand
        /// </summary>
        public ICommand ClickTerminosCommand => new Command(this.ClickTerminos);

        #endregion

        #region "Contructor"

        /// <summary>
        /// Constructor de la clase <see cref="AccountViewModel"/>.
        /// </summary>
        public AccountViewModel(bool isEditing)
        {
            // These are created outside the try block, so the catch below can always use Log and
            // the loading methods can use the API and URL objects.
            this.apiService = new ApiService();
            this._urls = new UrlMedicamentos();
            this.Log = new Log();

            try
            {
                /* Se llama a la función que carga la lista de tipos de identificación */
                this.IdentificationTypeLoad();

                if (isEditing)
                {
                    // The analytics service is fetched only in edit mode. GetUserValue logs to it
                    // right away, and UpdateUser logs to it after a successful save.
                    this.analyticsService = DependencyService.Get<IAnalyticsService>();
                    this.GetUserValue();
                }
                else
                {
                    // Async void: the constructor does not wait for it. The password note and
                    // terms texts arrive after construction finishes, and LoadMessagess logs its
                    // own failures.
                    this.LoadMessagess();
                }
            }
            catch (Exception ex)
            {
                // Catches synchronous failures from the loading calls, for example a user whose
                // identification code matches no entry in the list. The view model is still built;
                // only the log records the error.
                this.Log.TraceLogError("Error en AccoountViewModel/Constructor", ex);
            }
        }

        #endregion

        private void ClickHabeas(object obj)
        {
            // The policy view model is placed on the shared MainViewModel before the page is
            // pushed. The push is not awaited. ClickTerminos does the same for the
            // terms-and-conditions policy.
            MainViewModel.GetInstance().Policies = new PolicesViewModel(EnumPolicies.HabeasData);
            Application.Current.MainPage.Navigation.PushAsync(new PolicesPage(), true);
        }

        private void ClickTerminos(object obj)
        {
            MainViewModel.GetInstance().Policies = new PolicesViewModel(EnumPolicies.TerminosCondiciones);
            Application.Current.MainPage.Navigation.PushAsync(new PolicesPage(), true);
        }

        private async void LoadMessagess()
        {
            try
            {
                // The two CMS messages are fetched one after the other. If the first fetch throws,
                // the second is never requested.
                var message = await contentService.GetMessageByName("REQUISITOS_CONTRASEÑA");
                PasswordNote = message.Content;
                 message = await contentService.GetMessageByName("ACEPTAR_TERMINOS_POLITICAS1");
                 // The message is expected to hold at least five '|'-separated parts. For example,
                 // "a|b|c|d|e" fills TerminosHabeas1 to 5 with a to e. With fewer parts, the index
                 // access throws into the catch, and the earlier pieces keep the values already
                 // set.
                 string[] words = message.Content.Split('|');
                TerminosHabeas1 = words[0];
                TerminosHabeas2 = words[1];
                TerminosHabeas3 = words[2];
                TerminosHabeas4 = words[3];
                TerminosHabeas5 = words[4];
            }
            catch (Exception ex)
            {
                await this.Log.TraceLogError("Error en AccountViewModel/LoadMessagess", ex);
            }
        }

        /// <summary>
        /// Método GetUserValue
        /// </summary>
        private void GetUserValue()
        {
            // Turns on the shared activity indicator while the bound fields are filled from the
            // in-memory UserInfo. No network call is made here.
            MessagesHelper.LoadActivityIndicator(true);
            /* Se consulta el usuario acutal */
            var model = MainViewModel.GetInstance().UserInfo;
            
            /* Cargar los datos en la pantalla */
            this.GivenName = model.GivenName;
            this.SurnName = model.SurnNames;
            this.Email = model.Email;
            // The stored value is a code, but the screen shows the matching Description from
            // IdentificationTypes. UpdateUser therefore sends the code from UserInfo, not this
            // string.
            this.IdentificationType = this.IdentificationTypes.FirstOrDefault(f => f.Code.Equals(model.IdentificationType))
                .Description;
            this.Identification = model.Identification;
            this.CellPhone = model.Cellphone;

            analyticsService.LogEvent("select_content","Consultar_Perfil","Informacion_Personal");
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Método UpdateUser
        /// </summary>
        private async void UpdateUser(object obj)
        {

            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // Set before validation so that ValidFields skips the document type, document
                // number and password checks, which the edit screen does not collect.
                this.IsEditing = true;

                // Only the outgoing copy has dashes removed: "300-123-4567" is sent as
                // "3001234567". ValidFields still checks this.CellPhone as typed, dashes included.
                string cellphoneAux = string.IsNullOrEmpty(this.CellPhone) ? this.CellPhone : this.CellPhone.Replace("-", string.Empty);

                // An empty string means every check passed. Otherwise it holds one line per
                // problem, all shown in one alert. The return inside try still runs the finally
                // block, which turns the indicator off.
                string validFields = ValidFields();
                if (!string.IsNullOrEmpty(validFields))
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", validFields, "Aceptar");
                    return;
                }

                // Gets a token for the identity service with the app's own credentials from the
                // URL settings. The token is then used as the bearer value on the user update.
                APIResponse response = await this.apiService.GetToken(
                        this._urls.URL_BASE_USERIDENTITY,
                        this._urls.CONTROLLER_LOGIN_ORDER,
                        this._urls.USER_NAME,
                        this._urls.PASSWORD);

                if (!response.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    // Only a failed token request leaves the edit page. The later failures show
                    // the same alert but keep the user on the form.
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }

                // Only email and phone are sent to the identity service. Name changes reach the
                // patient service and the local UserInfo, but are not part of this request.
                UserCreateModel model = new UserCreateModel
                {
                    Email = this.Email,
                    TelephoneNumber = cellphoneAux,
                };

                // The current session token, stored on UserInfo at sign-up or login, is passed to
                // the Put call as an extra named entry under "iplanetDirectoryPro".
                Dictionary<string, object> dictionary = new Dictionary<string, object>
                {
                    { "iplanetDirectoryPro" , MainViewModel.GetInstance().UserInfo.TokenAuthenticationId }
                };

                // The user is addressed by MainViewModel's UserInfo.UserName. The patient update
                // below uses its own token and passes null for both the user name and the extra
                // entries.
                APIResponse responseUser = await this.apiService.Put<UserCreateModel, APIResultUser>(
                    this._urls.URL_BASE_USERIDENTITY,
                    this._urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    this._urls.CONTROLLER_USERS_UPDATE_USERIDENTITY,
                    this._urls.TYPE_TOKEN_BEARER,
                    response.Result.ToString(),
                    model,
                    MainViewModel.GetInstance().UserInfo.UserName,
                    dictionary);

                if (!responseUser.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                // The patient is matched by the identification type code kept on UserInfo and the
                // identification shown on screen. Channel carries the same literal used at patient
                // creation.
                PatientModel modelPatient = new PatientModel
                {
                    TypeIdentification = MainViewModel.GetInstance().UserInfo.IdentificationType,
                    Identification = this.Identification,
                    Name = this.GivenName,
                    Surname = this.SurnName,
                    Email = this.Email,
                    Phone = cellphoneAux,
                    Channel = "VALLANO"
                };

                // Get_Token returns the token as a string directly, unlike GetToken, which wraps
                // it in an APIResponse. The token is not checked for emptiness before use.
                string tokenPatient = await apiService.Get_Token(
                    this._urls.URL_BASE_PATIENT_USERIDENTITY,
                    this._urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY,
                    this._urls.USER_NAME,
                    this._urls.PASSWORD);

                var responsePatient = await this.apiService.Put<PatientModel, Resultado>(
                    _urls.URL_BASE_PATIENT_USERIDENTITY,
                        _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                        _urls.CONTROLLER_PATIENT_UPDATE,
                        _urls.TYPE_TOKEN_BEARER,
                        tokenPatient,
                        modelPatient,
                        null,
                        null);

                if (!responsePatient.IsSuccess)
                {
                     await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                // Updated only after both remote updates succeed. The phone stored locally keeps
                // any dashes the user typed; only the remote copies were stripped.
                UserModel modelUser = MainViewModel.GetInstance().UserInfo;
                modelUser.Cellphone = this.CellPhone;
                modelUser.Email = this.Email;
                modelUser.GivenName = this.GivenName;
                modelUser.SurnNames = this.SurnName;

                var mainviewModel = MainViewModel.GetInstance();
                mainviewModel.UserInfo = modelUser;
                // The configuration is deleted and then saved again, in that order, after UserInfo
                // has been reassigned.
                mainviewModel.ConfigurationApp.DeleteConfig();
                mainviewModel.ConfigurationApp.SaveConfigFile();

                analyticsService.LogEvent("select_content","Actualizar_Perfil","Perfil_Actualizado");

                // The success text comes from the CMS message "UPDATE_USER_INFO". The page is
                // popped only after the user dismisses the alert.
                var message = await contentService.GetMessageByName("UPDATE_USER_INFO");
                await Application.Current.MainPage.DisplayAlert("Exitoso", message.Content, "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await this.Log.TraceLogError("Error en AccoubtViewModel/UpdateUser", ex);
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }

            return;
        }

        /// <summary>
        /// Valida los datos del formulario para la creación del usuario
        /// </summary>
        private async void ContinueCreate(object obj)
        {
            // This method has no try/finally, so each exit path turns the indicator off
            // explicitly. An exception thrown here would leave it on.
            MessagesHelper.LoadActivityIndicator(true);
            this.IsEditing = false;
            // Unlike UpdateUser, this strips dashes from the bound CellPhone itself. The length
            // check and the later creation calls therefore see digits only: "300-123-456" becomes
            // "300123456", which is 9 characters and fails the 10-character minimum.
            CellPhone = string.IsNullOrEmpty(CellPhone) ? CellPhone : CellPhone.Replace("-", string.Empty);
            // On an empty result the password page is pushed. The typed data stays on this
            // instance, where CreateUser reads it later.
            var validate = this.ValidateFormFields();

            var message = new MessageCMSModel();
            if (!string.IsNullOrEmpty(validate))
            {
                 // A CMS message is fetched here, but the alert shows the locally built validation
                 // text.
                 message = await contentService.GetMessageByName("CAMPOSOBLIGATORIOS_CREARCUENTA");
                await Application.Current.MainPage.DisplayAlert("Alerta", validate, "Aceptar");
                MessagesHelper.LoadActivityIndicator(false);
                return;
            }

            await Application.Current.MainPage.Navigation.PushAsync(new AccountCreatePasswordPage());
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Valida los datos del formulario
        /// </summary>
        /// <returns>Mensaje de alerta</returns>
        private string ValidateFormFields()
        {
            // Collects every failing rule instead of stopping at the first, then joins them with
            // the platform newline. With no problems the list is empty and the result is "", which
            // callers treat as valid.
            List<string> messages = new List<string>();
            if (this.IdentificationTypesSelected == null)
            {
                messages.Add($"El campo {"Tipo de documento"} es requerido.");
            }

            if (string.IsNullOrEmpty(this.Identification))
            {
                messages.Add($"El campo {"Número de documento"} es requerido.");
            }

            if (string.IsNullOrEmpty(this.GivenName))
            {
                messages.Add($"El campo {"Nombre"} es requerido.");
            }

            if (string.IsNullOrEmpty(this.SurnName))
            {
                messages.Add($"El campo {"Apellido"} es requerido.");
            }

            // The email format is checked only when an email was entered, so an empty field yields
            // just the "required" line, not both.
            if (string.IsNullOrEmpty(this.Email))
            {
                messages.Add($"El campo {"Correo electrónico"} es requerido.");
            }
            else if (!ValidationsHelper.ValidateEmail(this.Email))
            {
                messages.Add($"El valor de {"Correo electrónico"} es incorrecto");
            }

            if (string.IsNullOrEmpty(this.CellPhone))
            {
                messages.Add($"El campo {"Número de celular"} es requerido.");
            }
            else if (this.CellPhone.Length < 10)
            {
                messages.Add($"El campo {"Número de celular"} debe tener mínimo {10} caracteres");
            }

            return string.Join(Environment.NewLine, messages);
        }

        /// <summary>
        /// Método CreateUser
        /// </summary>
        private async void CreateUser(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                MessageCMSModel message = new MessageCMSModel();
                //VALIDAR CONTRASEÑAS IGUALES
                if (!string.IsNullOrEmpty(ValidationsHelper.ValidateEqualsPassword(this.password, this.PasswordConfirmed)))
                {
                    message = await contentService.GetMessageByName("CONTRASEÑAS_NO_COINCIDEN");
                    await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                //VERIFICAR ESTRUCTURA DE CONTRASEÑA
                if (!string.IsNullOrEmpty(ValidationsHelper.ValidateStructurePassword(this.password, this.PasswordConfirmed)))
                {
                    message = await contentService.GetMessageByName("REQUISITOS_CONTRASEÑA");
                    await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                // Returns "" when the identity user was created and a session token was obtained,
                // "409" when the service reports the user already exists, and "101" for any other
                // failure. Only "" continues to the patient step.
                var errorUser = await CreateUserIdentity();
                if (string.IsNullOrEmpty(errorUser))
                {
                    // Runs only after CreateUserIdentity has set MainViewModel's UserInfo and
                    // Login token. If it returns false, the identity step has already completed.
                    bool success = await CreateUserPatien();

                    if (success)
                    {
                        // UserInfo.UserID comes from the identity service response that
                        // CreateUserIdentity stored, so this tag must be sent after that call.
                        OneSignal.Current.SendTag("user_id", MainViewModel.GetInstance().UserInfo.UserID);
                        MainViewModel.GetInstance().ConfigurationApp.SaveConfigFile();

                        /* Eliminar la cache */
                        var localDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        // Any local file named "cacheGeneralMedicamentos.med" in the local
                        // application data folder is deleted after sign-up. A missing file is
                        // skipped.
                        string fileName = Path.Combine(localDataFolder, "cacheGeneralMedicamentos.med");
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                        }

                        MainViewModel.GetInstance().AccountCreated = new AccountCreatedViewModel();

                        // The AccountCreated view model is set on the shared MainViewModel and
                        // initialized before its page is shown modally, after which the method
                        // returns.
                        await MainViewModel.GetInstance().AccountCreated.InitializeViewModel();

                        await Application.Current.MainPage.Navigation.PushModalAsync(new AccountCreatedPage(), true);

                        return;
                    }
                    else
                    {
                         await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                        return;
                    }
                }

                // Reached only when errorUser is not empty. "409" gets the "USUARIO_EXISTE" text;
                // every other code falls through to the generic error alert.
                if (errorUser.Equals("409"))
                {
                    message = await contentService.GetMessageByName("USUARIO_EXISTE");
                    await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                    return;
                }

                /* Fallo en la creación del usuario */
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await this.Log.TraceLogError("Error en AccoubtViewModel/CreateUser", ex);
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
            
            return;
        }

        /// <summary>
        /// Obtiene el token de la session de inicio de session del usuario
        /// </summary>
        /// <param name="tokenLogin">Token de inicio de session</param>
        private async Task<string> GetTokenSession(string tokenLogin)
        {
            string tokenSession = string.Empty;

            // The login name joins the document number and the selected type's Id with an
            // underscore. Document "12345" with type Id 1 gives "12345_1".
            string userName = $"{this.Identification}_{this.IdentificationTypesSelected.Id}";

            /* Parametros del get */
            Dictionary<string, object> parametersValue = new Dictionary<string, object>();
            // Credentials go in the dictionary passed to Get under "x-username" and "x-password",
            // using the password typed during sign-up.
            parametersValue.Add("x-username", userName);
            parametersValue.Add("x-password", this.Password);

            APIResponse response = await this.apiService.Get<APIResultAuthenticate>(
                    this._urls.URL_BASE_USERIDENTITY,
                    this._urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    this._urls.CONTROLLER_USERS_USERIDENTITY,
                    this._urls.TYPE_TOKEN_BEARER,
                    tokenLogin, parametersValue, null, null);

            // Every failure path returns the initial empty string after showing an alert here.
            // CreateUserIdentity turns that empty result into "101".
            if (!response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", $"Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                return tokenSession;
            }

            // Any entry whose Codigo is not "100" rejects the login. An empty Result collection
            // counts as success and moves on to read the token.
            if ((response.Result as APIResultAuthenticate).Result.Any(a => !a.Codigo.Equals("100")))
            {
                MessageCMSModel message = await contentService.GetMessageByName("INGRESO_FALLIDO");
                await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                return tokenSession;
            }

            APIResultAuthenticate model = response.Result as APIResultAuthenticate;
            // The session token is read from Authenticate.TokenId on the same result that passed
            // the code check.
            tokenSession = model.Authenticate.TokenId;

            return tokenSession;
        }

        /// <summary>
        /// Crea el usuario de autenticación.
        /// </summary>
        private async Task<string> CreateUserIdentity()
        {
            string code = string.Empty;
            /* 1. Llamar API para obtener TOKEN de creación de IdIdentity */
            APIResponse responseToken = await this.apiService.GetToken(
                        this._urls.URL_BASE_USERIDENTITY,
                        this._urls.CONTROLLER_LOGIN_ORDER,
                        this._urls.USER_NAME,
                        this._urls.PASSWORD);
            // A failed call and an empty token both map to "101", the catch-all code that
            // CreateUser treats as a generic failure.
            if (!responseToken.IsSuccess)
            {
                code = "101";
                return code;
            }

            if (string.IsNullOrEmpty(responseToken.Result.ToString()))
            {
                code = "101";
                return code;
            }

            /* 2. Llamar API creación */
            UserCreateModel model = new UserCreateModel
            {
                Email = this.Email,
                GivenName = this.GivenName,
                Surname = this.SurnName,
                UserPassword = this.Password,
                UserIdType = this.IdentificationTypesSelected.Id.ToString(),
                UserId = this.Identification,
                TelephoneNumber = this.CellPhone
            };

            APIResponse response = await this.apiService.Post<UserCreateModel, APIResultUser>(
                    this._urls.URL_BASE_USERIDENTITY,
                    this._urls.SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY,
                    this._urls.CONTROLLER_USERS_CREATE_USERIDENTITY,
                    this._urls.TYPE_TOKEN_BEARER,
                    responseToken.Result.ToString(),
                    model);

            if (!response.IsSuccess)
            {
                code = "101";
                return code;
            }

            APIResultUser result = response.Result as APIResultUser;
            // "100" is tested before "409", so a result list containing both counts as success.
            if (result.Resultado.Any(a => a.Codigo.Equals("100")))
            {
                code = string.Empty;

                // The token that created the user is reused as the bearer for the session login.
                string tokenSession = await GetTokenSession(responseToken.Result.ToString());
                if (string.IsNullOrEmpty(tokenSession))
                {
                    code = "101";
                    return code;
                }

                // The session token is stored in three places: on the returned user, on the shared
                // Login, and, through UserInfo, as the user UpdateUser later reads for its
                // "iplanetDirectoryPro" entry.
                result.Users.TokenAuthenticationId = tokenSession;
                MainViewModel.GetInstance().Login.TokenAuthenticationId = tokenSession;
                MainViewModel.GetInstance().UserInfo = result.Users;
                return code;
            }

            if (result.Resultado.Any(a => a.Codigo.Equals("409")))
            {
                code = "409";
                return code;
            }

            code = "101";
            return code;
        }

        /// <summary>
        /// Creación del paciente
        /// </summary>
        private async Task<bool> CreateUserPatien()
        {
            // An existing patient needs nothing created and counts as success. In that case
            // ValidExistPatient has already replaced the on-screen name, phone and email with the
            // stored patient's values, and Login.Password and Login.Identification are not set.
            if (!await this.ValidExistPatient())
            {
                APIResponse response = await this.apiService.GetToken(
                        this._urls.URL_BASE_PATIENT_USERIDENTITY,
                        this._urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY,
                        this._urls.USER_NAME,
                        this._urls.PASSWORD);

                if (!response.IsSuccess)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(response.Result.ToString()))
                {
                    return false;
                }

                // TypeIdentification uses the selected type's Code, matching the code the
                // existence check searched with.
                PatientModel model = new PatientModel
                {
                    Email = this.Email,
                    Name = this.GivenName,
                    Surname = this.SurnName,
                    TypeIdentification = this.IdentificationTypesSelected.Code,
                    Identification = this.Identification,
                    Phone = this.CellPhone,
                    Channel = "VALLANO"
                };

                APIResponse responsePatient = await this.apiService.Post<PatientModel, Resultado>(
                        this._urls.URL_BASE_PATIENT_USERIDENTITY,
                        this._urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                        this._urls.CONTROLLER_PATIENT_CREATE_USERIDENTITY,
                        this._urls.TYPE_TOKEN_BEARER,
                        response.Result.ToString(),
                        model);

                if (!responsePatient.IsSuccess)
                {
                    return false;
                }

                Resultado result = responsePatient.Result as Resultado;
                // Only the code "100" counts as a created patient. Any other code returns false,
                // and CreateUser then shows the generic error alert.
                if (!result.Codigo.Equals("100"))
                {
                    return false;
                }

                MainViewModel viewModel = MainViewModel.GetInstance();
                // The shared Login receives the plain password and document number only after a
                // successful patient creation.
                viewModel.Login.Password = this.Password;
                viewModel.Login.Identification = this.Identification;

                return true;
            }

            return true;
        }

        /// <summary>
        /// Valida si existe el paciente
        /// </summary>
        private async Task<bool> ValidExistPatient()
        {
            string tokenPatient = await apiService.Get_Token(
                        this._urls.URL_BASE_PATIENT_USERIDENTITY,
                        this._urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY,
                        this._urls.USER_NAME,
                        this._urls.PASSWORD);

            // The query is built by formatting CONTROLLER_VALID_PARAMETERS_PATIENT with the
            // selected type's Code and the document number, in that order.
            APIResponse response = await this.apiService.GetWithParameters<APIResultPatient>(
                _urls.URL_BASE_PATIENT_USERIDENTITY,
                        _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                        _urls.CONTROLLER_VALID_PATIENT,
                        _urls.TYPE_TOKEN_BEARER,
                        tokenPatient,
                        string.Format(_urls.CONTROLLER_VALID_PARAMETERS_PATIENT,
                        this.IdentificationTypesSelected.Code, this.Identification));

            APIResultPatient responsePatient = response.Result as APIResultPatient;

            // The IsSuccess test comes first, so when the call failed, Results on a possibly
            // missing result object is never read. Any non-"100" code means the patient is treated
            // as not existing.
            if (!response.IsSuccess || responsePatient.Results.Any(a => !a.Codigo.Equals("100")))
                return false;

            // Only the first returned patient is used. An empty list also counts as not existing,
            // so CreateUserPatien goes on to create one.
            PatientModel patient = responsePatient.Patients.FirstOrDefault();
            if (patient == null)
                return false;
            // Replaces the typed sign-up data with the stored patient's values. The identity user
            // was already created from the typed values before this call.
            this.GivenName = patient.Name;
            this.SurnName = patient.Surname;
            this.CellPhone = patient.Phone;
            this.Email = patient.Email;

            return true;
        }

        /// <summary>
        /// Metodo que válida los campos 
        /// </summary>
        /// <returns>Mensage con error</returns>
        private string ValidFields()
        {
            List<string> messages = new List<string>();
            // IsEditing switches off the document and password checks. UpdateUser sets it to true
            // before calling here; the remaining name, email and phone rules match
            // ValidateFormFields.
            if (!this.IsEditing)
            {
                if (this.IdentificationTypesSelected == null)
                {
                    messages.Add($"El campo {"Tipo de documento"} es requerido.");
                }

                if (string.IsNullOrEmpty(this.Identification))
                {
                    messages.Add($"El campo {"Número de documento"} es requerido.");
                }

                if (string.IsNullOrEmpty(this.Password))
                {
                    messages.Add($"El campo {"Contraseña"} es requerido.");
                }
            }

            if (string.IsNullOrEmpty(this.GivenName))
            {
                messages.Add($"El campo {"Nombre"} es requerido.");
            }

            if (string.IsNullOrEmpty(this.SurnName))
            {
                messages.Add($"El campo {"Apellido"} es requerido.");
            }

            if (string.IsNullOrEmpty(this.Email))
            {
                messages.Add($"El campo {"Correo electrónico"} es requerido.");
            }
            else if (!ValidationsHelper.ValidateEmail(this.Email))
            {
                messages.Add($"El valor de {"Correo electrónico"} es incorrecto");
            }

            if (string.IsNullOrEmpty(this.CellPhone))
            {
                messages.Add($"El campo {"Número de celular"} es requerido.");
            }
            else if (this.CellPhone.Length < 10)
            {
                messages.Add($"El campo {"Número de celular"} debe tener mínimo {10} caracteres");
            }

            return string.Join(Environment.NewLine, messages);
        }

        /// <summary>
        /// Método para mostrar el tipo de documento/identificación
        /// </summary>
        private void IdentificationTypeLoad()
        {
            // Reassigning the property raises the change notification through SetProperty, so a
            // picker bound to IdentificationTypes gets the new list.
            this.IdentificationTypes = ValuesList.GetIdentificationTypes();
        }
    }
}
