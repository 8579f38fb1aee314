using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Turns;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Views.Turns;
using Plugin.Geolocator;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using AppMedicamentos.ViewModels.Turns;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// View model for TurnPage. Callers replace it with a new instance to force a reload, because
    /// loading starts in the constructor.
    /// </summary>
    public class TurnViewModel : BaseViewModel
    {
        #region Attributes
        // <summary> Atributo servicio de consumo de los endpoints </summary>
        private readonly ApiService apiService;

        // <summary> Atributo lista de los turnos activos </summary>
        private ObservableCollection<TurnItemViewModel> turnItems;

        // <summary> Atributo declara si existe alguna acción en proceso </summary>
        private bool isWorking;

        //Atributos que instancian las clases que contienen los endpoints
        private readonly IApiContentManagerService contentService;
        #endregion 

        #region Properties
        /// <summary> Property atributo lista de los turnos activos </summary>
        public ObservableCollection<TurnItemViewModel> TurnItems
        {
            get => turnItems;
            // The whole collection is replaced at once, so the list binding refreshes through this
            // property's change notification.
            set => SetProperty(ref turnItems, value);
        }

        /// <summary> Property declara si existe alguna acción en proceso </summary>
        public bool IsWorking
        {
            get { return isWorking; }
            set { SetProperty(ref isWorking, value); }
        }
        #endregion Properties

        #region Commands
        /// <summary> Command encargado de consultar los turnos del usuario </summary>
        public System.Windows.Input.ICommand GetTurnsCommand => new Command(GetTurns);
        #endregion Command

        #region Constructor
        /// <summary> Constructor </summary> 
        public TurnViewModel()
        {
            apiService = new ApiService();
            contentService = new ApiContentManagerService();

            _urls = new UrlMedicamentos();

            // apiService and _urls must be set before Log, which receives both, and before
            // GetTurns runs. GetTurns is not awaited, so the constructor returns while loading
            // continues and IsWorking reports progress.
            Log = new AppMedicamentos.Services.Log(apiService, _urls);

            // Llamado al método encargado de consultar los turnos del usuario e iniciarlizar la lista en donde se
            // distribuirán
            this.GetTurns();
        }
        #endregion

        #region Methods
        /// <summary> Método encargado de consultar los turnos del usuario y presentarlos en la página actual </summary>
        private async void GetTurns()
        {
            // This is set to false again after both the try and the catch.
            IsWorking = true;

            try
            {
                //Proceso para consumir el Web API y obtener el token de acceso
                string tokenId = await apiService.Get_Token(_urls.URL_BASE_TURN, _urls.LOGIN_TURN,
                                                            _urls.USER_NAME, _urls.PASSWORD);

                if (String.IsNullOrEmpty(tokenId))
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                    //Desbloqueo principal
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                }
                else
                {
                    // The result is ignored because GetTurnsList shows its own alerts and does its
                    // own navigation on every failure path.
                    await this.GetTurnsList(tokenId);
                }

            }
            catch (Exception ex)
            {
                // The catch also covers exceptions from GetTurnsList and GetEmailTurnPatient. The
                // error is logged before the alert.
                await this.Log.TraceLogError("Error TurnViewModel/GetTurns", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                //Desbloqueo principal
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
            }
            IsWorking = false;
        }

        /// <summary> Método encargado de obtener los turnos programados y mostrarlos en el ListView </summary>
        private async Task<bool> GetTurnsList(string tokenId)
        {
            bool returned = true;

            List<TurnItemViewModel> turns = new List<TurnItemViewModel>();

            // The email can be null when the patient lookup fails. string.Format writes a null
            // argument as an empty string. The value 34 is the same one sent as EntityId when a
            // turn is cancelled.
            string emailpatient = await GetEmailTurnPatient();
            //Se consume el método mediante query, para aceptar más parámetros de ser requerido
            string parameters = string.Format(_urls.PARAMETERS_TURN_GET_ACTIVES, 34, false, emailpatient);

            //Consumo del servicio que obtiene los turnos de los médicos
            APIResponse response = await apiService.GetWithParameters<APIResultTurnActives>(_urls.URL_BASE_TURN, _urls.SERVICE_PRE_FIX_TURN, _urls.CONTROLLER_GET_TURNS,
                                          _urls.TYPE_TOKEN_BEARER, tokenId, parameters);

            if (response.IsSuccess)
            {
                APIResultTurnActives result = response.Result as APIResultTurnActives;

                //Valida que se encontró el turno a consultar
                if (result.Result.Any(a => a.Descripcion.ToLower().Contains("no se encontraron turnos")))
                {
                    // The CMS text becomes the title of the no-turns page, so it is fetched before
                    // any navigation.
                    MessageCMSModel messageCMS = await contentService.GetMessageByName("NO_HAY_TURNOS");

                    returned = false;
                    // Pop first, then assign TurnNoHas before the modal page is created, so the
                    // page binds to the new instance.
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    MainViewModel.GetInstance().TurnNoHas = new ViewModels.Turns.TurnNoHasViewModel(messageCMS.Content);
                    await MainViewModel.GetInstance().NavigationHandler.PushModalAsync(new NoHasTurnPage(), true);
                }
                else if (result.Result.Any(a => a.Codigo.Equals("900")))
                {
                    // The "no turns" description is checked first. A code "900" in any entry only
                    // counts when that description is absent.
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                    returned = false;
                    //Desbloqueo principal
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                }
                else
                {
                    // An empty TurnsActives list yields an empty collection rather than the
                    // no-turns page.
                    turns = MappingToModel(result.TurnsActives);
                    TurnItems = new ObservableCollection<TurnItemViewModel>(turns);
                    returned = true;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                returned = false;
                //Desbloqueo principal
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
            }
            return returned;
        }

        /// <summary>Método encargado de obtener el correo de turnos del usuario (Paciente) mediante sus datos básicos </summary>
        private async Task<string> GetEmailTurnPatient()
        {
            // This initial value is always overwritten below.
            PatientModel result = new PatientModel();

            //Proceso para consumir el Web API y traer la información del paciente
            string tokenIdPaciente = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY,
                                                                _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY,
                                                                _urls.USER_NAME, _urls.PASSWORD);

            //Realizo la consulta para traer el paciente
            APIResponse responsePaciente = await apiService.GetWithParameters<APIResultPatient>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY, _urls.CONTROLLER_VALID_PATIENT, _urls.TYPE_TOKEN_BEARER, tokenIdPaciente, String.Format(_urls.CONTROLLER_VALID_PARAMETERS_PATIENT, MainViewModel.GetInstance().UserInfo.IdentificationType, MainViewModel.GetInstance().UserInfo.Identification));

            // If the response holds no APIResultPatient, the cast yields null and the next check
            // throws. GetTurns catches that and shows the generic error.
            APIResultPatient resultPaciente = responsePaciente.Result as APIResultPatient;

            //Valida que se encontró el paciente a consultar
            if (resultPaciente.Results.Any(a => (!a.Codigo.Equals("100"))))
            {
                // Any code other than "100" means no email is returned.
                result = null;
            }
            else
            {
                // An empty Patients list also yields null.
                result = resultPaciente.Patients.FirstOrDefault();
            }
            // In every failure case the method returns null, never an empty PatientModel's email.
            return result?.EmailTurn;
        }

        /// <summary> Método encargado de transformar la lista de turnos programados en una lista del modelo para
        /// poder instanciar las propiedades del item del ListView </summary> 
        private List<TurnItemViewModel> MappingToModel(List<Models.Turns.TurnActivesModel> turnsActives)
        {
            //Estructura al estilo Lambda para poder aplicar el mapping y obtener la nueva lista
            return turnsActives.Select(p => new TurnItemViewModel
            {
                TurnId = p.digiTurn.Id,
                Entity = p.Entity.Name,
                CreationDateTime = p.creationDateString,
                OfficeName = p.Room.Office.Name,
                Turn = p.Number,                
                TurnStatus = p.CurrentStatus
            }).ToList();
        }
        #endregion Methods
    }
}
