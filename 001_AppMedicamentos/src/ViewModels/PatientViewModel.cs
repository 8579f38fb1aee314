/*
 * Edits the patient profile fields, then creates a new patient or updates an existing one through
 * the patient identity service, depending on the flag given to the constructor. The constructor
 * fills the fields from a PatientModel and maps its identification type code to a description for
 * display, keeping the code for requests. CreatePatient validates the fields, gets a bearer token
 * and sends the model. On success it builds the UserModel stored on MainViewModel, refreshes the
 * OneSignal push tag, saves the app configuration and replaces the main page with HomePage.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Helpers;
using AppMedicamentos.Views;
using Com.OneSignal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class PatientViewModel : BaseViewModel
    {
        #region Attributes
        private string givenName;
        private string surnName;
        private string email;
        private string identification;
        private string cellPhone;
        private string identificationType;
        private string identificationTypeCode;
        private readonly ApiService apiService;
        /// <summary>
        /// Carried into the UserModel built after a successful save.
        /// </summary>
        private string tokenAuthenticationId;
        private readonly AppMedicamentos.Interface.IApiContentManagerService contentService;
        /// <summary>
        /// Chooses the PUT update call over the POST create call in CreatePatient.
        /// </summary>
        private bool isToUpdate;
        #endregion

        #region Properties
        public string GivenName { get => givenName; set => SetProperty(ref givenName, value); }
        public string SurnName { get => surnName; set => SetProperty(ref surnName, value); }
        public string Email { get => email; set => SetProperty(ref email, value); }
        public string Identification { get => identification; set => SetProperty(ref identification, value); }
        public string CellPhone { get => cellPhone; set => SetProperty(ref cellPhone, value); }
        public string IdentificationType { get => identificationType; set => SetProperty(ref identificationType, value); }
        #endregion

        #region Constructors
        public PatientViewModel(Models.PatientModel patient, string _tokenAuthenticationId,bool _isToUpdate)
        {
            isToUpdate = _isToUpdate;
            contentService = new AppMedicamentos.Services.ApiContentManagerService();
            apiService = new ApiService();
            _urls = new AppMedicamentos.Soporte.Framework.Constants.UrlMedicamentos();
            // The patient's type code must match one from ValuesList.GetIdentificationTypes, since
            // reading Description from a null match would throw.
            this.IdentificationType = ValuesList.GetIdentificationTypes().FirstOrDefault(f => f.Code.Equals(patient.TypeIdentification)).Description;
            this.identificationTypeCode = patient.TypeIdentification;
            this.Identification = patient.Identification;
            this.GivenName = patient.Name;
            this.SurnName = patient.Surname;
            this.CellPhone = patient.Phone;
            this.Email = patient.Email;
            this.tokenAuthenticationId = _tokenAuthenticationId;
        }
        #endregion

        #region Commands
        public ICommand CreatePatientCommand
        {
            get => new Command(CreatePatient);
        }
        private async void CreatePatient(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // Dashes are stripped before validation, so a masked 300-123-4567 becomes
                // 3001234567 and passes the 10-character minimum. Because the backing field is
                // written directly, no change notification is raised.
                cellPhone = string.IsNullOrEmpty(cellPhone) ? cellPhone : cellPhone.Replace("-",string.Empty);
                var validFieldsResult = ValidFields();
                if (!string.IsNullOrEmpty(validFieldsResult))
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", validFieldsResult, "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }
                var token = await apiService.Get_Token(
                _urls.URL_BASE_PATIENT_USERIDENTITY,
                _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY,
                _urls.USER_NAME,
                _urls.PASSWORD);

                // Channel is a fixed value sent with every create and update.
                var modelPatient = new PatientModel()
                {
                    Email = this.Email,
                    Name = GivenName,
                    Surname = SurnName,
                    TypeIdentification = identificationTypeCode,
                    Identification = Identification,
                    Phone = CellPhone,
                    Channel = "VALLANO"

                };
                bool isOk;
                if(isToUpdate == true)
                {
                    isOk = await UpdatePatientAsync(modelPatient, token);
                }
                else
                {
                    isOk = await CreatePatientAsync(modelPatient,token);
                }
                
                if (isOk)
                {
                    var user = new Models.UserModel();
                    user.Birthday = modelPatient.Birthdate;
                    user.Cellphone = modelPatient.Phone;
                    user.Email = modelPatient.Email;
                    user.GivenName = modelPatient.Name;
                    user.SurnNames = modelPatient.Surname;
                    user.IdentificationType = identificationTypeCode;
                    user.Identification = Identification;
                    // The user name joins the identification number with the Id, not the Code, of
                    // its type, in the form identification_Id.
                    var typeId = ValuesList.GetIdentificationTypes().FirstOrDefault(f => f.Code.Equals(identificationTypeCode)).Id;
                    user.UserName = string.Format("{0}_{1}", identification, typeId);
                    user.TokenAuthenticationId = tokenAuthenticationId;
                    MainViewModel.GetInstance().UserInfo = user;
                    MainViewModel.GetInstance().Home = new HomeViewModel();
                    // The user_id push tag is deleted and sent again for the current UserInfo,
                    // then the device is subscribed to notifications.
                    OneSignal.Current.DeleteTag("user_id");
                    OneSignal.Current.SendTag(String.Format("user_id", MainViewModel.GetInstance().UserInfo.UserID), MainViewModel.GetInstance().UserInfo.UserID);
                    OneSignal.Current.SetSubscription(true);

                    MainViewModel.GetInstance().ConfigurationApp.SaveConfigFile();

                    // Setting a new root page replaces the whole navigation stack, which happens
                    // before the home view model finishes loading.
                    Application.Current.MainPage = new NavigationPage(new HomePage());
                    await MainViewModel.GetInstance().Home.InitializateViewModel();
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Returns true whenever the PUT response reports success; the Resultado body is not
        /// inspected.
        /// </summary>
        private async Task<bool> UpdatePatientAsync(PatientModel modelPatient, string token) 
        {
            var response = await apiService.Put<PatientModel, Resultado>(
                    _urls.URL_BASE_PATIENT_USERIDENTITY,
                    _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                    _urls.CONTROLLER_PATIENT_UPDATE,
                    _urls.TYPE_TOKEN_BEARER, token, modelPatient);
            if (!response.IsSuccess)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Needs both a successful POST and a Resultado whose Codigo is "100"; any other code
        /// counts as failure.
        /// </summary>
        private async Task<bool> CreatePatientAsync(PatientModel modelPatient, string token)
        {
            var response = await apiService.Post<PatientModel,Resultado>(
                    _urls.URL_BASE_PATIENT_USERIDENTITY, 
                    _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY, 
                    _urls.CONTROLLER_PATIENT_CREATE,
                    _urls.TYPE_TOKEN_BEARER, token, modelPatient);
            if (!response.IsSuccess)
            {
                return false;
            }
            var result = (Resultado)response.Result;
            if (!result.Codigo.Equals("100"))
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Collects every failing rule rather than stopping at the first, joined by newlines; an
        /// empty string means all fields passed. Email must be present and pass
        /// ValidationsHelper.ValidateEmail, and the phone must be present and at least 10
        /// characters. For example, an empty surname and a 9-digit phone yield two lines.
        /// </summary>
        private string ValidFields()
        {
            var validate = new List<string>();
            if (string.IsNullOrEmpty(GivenName))
            {
                validate.Add(string.Format("El campo {0} es requerido.", "Nombres"));
            }

            if (string.IsNullOrEmpty(SurnName))
            {
                validate.Add(string.Format("El campo {0} es requerido.", "Apellidos"));
            }
            if (string.IsNullOrEmpty(Email))
            {
                validate.Add(string.Format("El campo {0} es requerido.", "Correo electrónico"));
            }
            else
            {
                if (!ValidationsHelper.ValidateEmail(Email))
                {
                    validate.Add(string.Format("El valor de {0} es incorrecto", "Correo electrónico"));
                }
            }
            if (string.IsNullOrEmpty(CellPhone))
            {
                validate.Add(string.Format("El campo {0} es requerido.", "Teléfono celular"));
            }
            else
            {
                if (CellPhone.Length < 10)
                {
                    validate.Add(string.Format("El campo {0} debe tener mínimo {1} caracteres", "Teléfono celular", 10));
                }
            }

            return string.Join(Environment.NewLine, validate);
        }
        #endregion
    }
}
