/*
 * Drives a two-step form for an order placed on behalf of another person. The first Continue
 * checks only the document type and number, tests the connection and looks the person up in the
 * patient identity service, prefilling name, phone and email when a patient is found. It then
 * switches ExistsUser on and enlarges the layout. The second Continue validates every field,
 * writes the person's document into the shared MainViewModel.UserInfo, and replaces
 * MainViewModel.OrderMake with a freshly initialized order view model. InitializePage must run
 * first so the types list is loaded and the form starts at step one.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// Pedido para otra persona: sus datos antes de seguir como "Para mí"
    /// </summary>
    public class ThirdPeopleViewModel : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor and shared with the Log instance, so lookups and error
        /// logging use the same client.
        /// </summary>
        private readonly ApiService apiService;

        #region Properties

        /// <summary>
        /// Filled by InitializePage from ValuesList; the user's pick lands in
        /// IdentificationTypesSelected.
        /// </summary>
        ObservableCollection<IdentificationTypeModel> _identificationTypes;
        public ObservableCollection<IdentificationTypeModel> IdentificationTypes
        {
            get { return _identificationTypes; }
            set { SetProperty(ref _identificationTypes, value); }
        }

        /// <summary>
        /// Its Code is sent in the patient lookup and stored in UserInfo; ValidFields rejects a
        /// null selection in both steps.
        /// </summary>
        IdentificationTypeModel _identificationTypesSelected;
        public IdentificationTypeModel IdentificationTypesSelected
        {
            get { return _identificationTypesSelected; }
            set { SetProperty(ref _identificationTypesSelected, value); }
        }

        string _identification;
        public string Identification
        {
            get { return _identification; }
            set { SetProperty(ref _identification, value); }
        }

        /// <summary>
        /// Se consultó el documento de la persona: muestra sus datos (los del paciente si ya existe)
        /// </summary>
        bool _existsUser;
        /// <summary>
        /// Also the step flag: while false, ValidFields checks only the document fields and
        /// Continue performs the lookup; once true, Continue validates everything and moves on.
        /// </summary>
        public bool ExistsUser
        {
            get { return _existsUser; }
            set { SetProperty(ref _existsUser, value); }
        }

        /// <summary>
        /// Prefilled from the patient record when found, otherwise typed by the user; it is
        /// required only in the second step, as are the surname, phone and email below.
        /// </summary>
        string _givenName;
        public string GivenName
        {
            get { return _givenName; }
            set { SetProperty(ref _givenName, value); }
        }

        string _surnName;
        public string SurnName
        {
            get { return _surnName; }
            set { SetProperty(ref _surnName, value); }
        }

        string _celphoneNumber;
        public string CelphoneNumber
        {
            get { return _celphoneNumber; }
            set { SetProperty(ref _celphoneNumber, value); }
        }

        string _email;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        /// <summary>
        /// Obtiene y establece el tamaño del frame contenedor
        /// </summary>
        Rectangle _sizeFrame;
        /// <summary>
        /// Starts at height 290 and grows to 620 in the second step; the button moves from 340 to
        /// 670, staying at 50 plus the frame height, just below the frame.
        /// </summary>
        public Rectangle SizeFrame
        {
            get { return _sizeFrame; }
            set { SetProperty(ref _sizeFrame, value); }
        }

        /// <summary>
        /// Obtiene y establece la posición del botón continuar
        /// </summary>
        Rectangle _sizeButton;
        public Rectangle SizeButton
        {
            get { return _sizeButton; }
            set { SetProperty(ref _sizeButton, value); }
        }

        /// <summary>
        /// Each read creates a new Command bound to Continue.
        /// </summary>
        public ICommand ContinueCommand
        {
            get { return new Command(Continue); }
        }
        #endregion

        /// <summary>
        /// _urls and Log are inherited members; both are set here so Continue and GetPatient can
        /// use them.
        /// </summary>
        public ThirdPeopleViewModel()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);
        }

        /// <summary>
        /// Resets the form to the first step; it has no awaits, so it completes synchronously.
        /// </summary>
        public async Task InitializePage()
        {
            IdentificationTypes = ValuesList.GetIdentificationTypes();
            ExistsUser = false;
            SizeFrame = new Rectangle(0.5, 50, 1, 290);
            SizeButton = new Rectangle(0.5, 340, 250, 60);
        }

        /// <summary>
        /// async void because it is the command handler, so every exception is caught here. The
        /// activity indicator is switched off in finally, which also covers each early return.
        /// </summary>
        private async void Continue()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                string validfieldresult = ValidFields();
                if (!string.IsNullOrEmpty(validfieldresult))
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", validfieldresult, "Aceptar");
                    return;
                }

                // First step: nothing is stored yet, the form only expands.
                if (!ExistsUser)
                {
                    // The connection is checked before the token and patient calls, and its
                    // message is shown to the user as is.
                    APIResponse CheckConnectionResponse = await apiService.CheckConnection();
                    if (!CheckConnectionResponse.IsSuccess)
                    {
                        await Application.Current.MainPage.DisplayAlert("Alerta", CheckConnectionResponse.Message, "Aceptar");
                        return;
                    }

                    // A null patient leaves the fields as they are for manual entry; the form
                    // still advances to the second step.
                    PatientModel patient = await GetPatient();
                    if (patient != null)
                    {
                        GivenName = patient.Name;
                        SurnName = patient.Surname;
                        CelphoneNumber = patient.Phone;
                        Email = patient.Email;
                    }

                    ExistsUser = true;
                    SizeFrame = new Rectangle(0.5, 50, 1, 620);
                    SizeButton = new Rectangle(0.5, 670, 250, 60);
                    // The user must press Continue again, which takes the branch below after full
                    // validation.
                    return;
                }

                //Documento de la persona para quien es el pedido
                MainViewModel.GetInstance().UserInfo.ThirdPeopleIdentification = Identification;
                // Safe to read Code here because ValidFields already required a selected type.
                MainViewModel.GetInstance().UserInfo.ThirdPeopleIdentificationType = IdentificationTypesSelected.Code;

                // Any previous order view model on the singleton is replaced before its page is
                // initialized.
                MainViewModel.GetInstance().OrderMake = new OrderMakeViewModel();
                await MainViewModel.GetInstance().OrderMake.InitializatePage();
            }
            catch (Exception ex)
            {
                // The exception is logged before the generic error alert is shown.
                await Log.TraceLogError("Error ThirdPeopleViewModel/Continue Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Consulta el paciente con el documento de la persona
        /// </summary>
        private async Task<PatientModel> GetPatient()
        {
            // The token is not checked for emptiness here; a bad token shows up as a failed
            // response below and the method returns null.
            string tokenPatient = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY, _urls.USER_NAME, _urls.PASSWORD);

            // The query string is built from the CONTROLLER_VALID_PARAMETERS_PATIENT format with
            // the type code first and then the document number.
            APIResponse response = await apiService.GetWithParameters<APIResultPatient>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY, _urls.CONTROLLER_VALID_PATIENT, _urls.TYPE_TOKEN_BEARER, tokenPatient, string.Format(_urls.CONTROLLER_VALID_PARAMETERS_PATIENT, IdentificationTypesSelected.Code, Identification));

            APIResultPatient result = response.Result as APIResultPatient;
            // Any result code other than "100" is treated as not found. The || short-circuits, so
            // result is read only when IsSuccess is true.
            if (!response.IsSuccess || result.Results.Any(a => !a.Codigo.Equals("100")))
            {
                return null;
            }

            // Returns the first patient, or null when the list is empty.
            return result.Patients.FirstOrDefault();
        }

        /// <summary>
        /// Returns all errors joined by newlines; an empty string means the step is valid.
        /// </summary>
        private string ValidFields()
        {
            List<string> messages = new List<string>();

            if (IdentificationTypesSelected == null)
            {
                messages.Add($"El campo {"Tipo de documento"} es requerido.");
            }

            if (string.IsNullOrEmpty(Identification))
            {
                messages.Add($"El campo {"Número de documento"} es requerido.");
            }

            // In the first step only the document fields matter, so the remaining checks are
            // skipped.
            if (!ExistsUser)
            {
                return string.Join(Environment.NewLine, messages);
            }

            if (string.IsNullOrEmpty(GivenName))
            {
                messages.Add($"El campo {"Nombre"} es requerido.");
            }

            if (string.IsNullOrEmpty(SurnName))
            {
                messages.Add($"El campo {"Apellido"} es requerido.");
            }

            // Hyphens are removed before the length check: "300-123-4567" becomes 10 digits and
            // passes, while "300-123-456" has 9 and fails.
            if (string.IsNullOrEmpty(CelphoneNumber))
            {
                messages.Add($"El campo {"Número de celular"} es requerido.");
            }
            else if (CelphoneNumber.Replace("-", string.Empty).Length < 10)
            {
                messages.Add($"El campo {"Número de celular"} debe tener mínimo {10} caracteres");
            }

            if (string.IsNullOrEmpty(Email))
            {
                messages.Add($"El campo {"Correo electrónico"} es requerido.");
            }
            else if (!ValidationsHelper.ValidateEmail(Email))
            {
                messages.Add($"El valor de {"Correo electrónico"} es incorrecto");
            }

            return string.Join(Environment.NewLine, messages);
        }
    }
}
