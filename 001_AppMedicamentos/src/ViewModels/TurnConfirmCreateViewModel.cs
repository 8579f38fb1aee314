/*
 * Shows the chosen office's details and the EPS selected on the turn-creation screen, and loads an
 * explanatory CMS message. On confirm it asks the user to agree, gets a token from the turn
 * service, and posts a turn request built from the office and the shared user. Failure codes are
 * mapped to CMS messages. On success it stores a TurnCreatedViewModel on MainViewModel, pops
 * navigation to the root and opens TurnCreatedPage modally. MainViewModel.TurnCreate.SelectedEPS
 * must be set before construction.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Turns;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.ViewModels.Turns;
using AppMedicamentos.Views.Turns;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// Confirmación del turno en la oficina elegida
    /// </summary>
    public class TurnConfirmCreateViewModel : BaseViewModel
    {
        #region Services
        private readonly ApiService apiService;
        /// <summary>
        /// Fetches CMS messages by name for the recorder text, the confirmation prompt and the
        /// failure alerts.
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        #endregion

        #region Attributes
        /// <summary>
        /// Supplies the office, service and entity ids and the pending-turn count for the request.
        /// </summary>
        private readonly OfficeItemTurnViewModel office;
        private string messageRecorder;
        #endregion

        #region Properties
        public string EntityName { get; set; }

        public string EpsName { get; set; }

        public string OfficeName { get; set; }

        public string Address { get; set; }

        public string PhoneOffice { get; set; }

        public string SchedulerAttetion { get; set; }

        public int TurnToWait { get; set; }

        public int TimeToWait { get; set; }

        /// <summary>
        /// Filled asynchronously after the constructor returns, so it notifies the view. The plain
        /// auto-properties above are set once and do not.
        /// </summary>
        public string MessageRecorder
        {
            get { return messageRecorder; }
            set { SetProperty(ref messageRecorder, value); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read creates a new Command bound to ConfirmTurn.
        /// </summary>
        public ICommand ConfirmTurnCommand => new Command(ConfirmTurn);
        #endregion

        #region constructor
        /// <summary>
        /// Throws a NullReferenceException if TurnCreate or its SelectedEPS is null. LoadMessages
        /// is started without being awaited.
        /// </summary>
        public TurnConfirmCreateViewModel(OfficeItemTurnViewModel pOffice)
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Services.Log(apiService, _urls);

            office = pOffice;
            EntityName = office.EntityName;
            EpsName = MainViewModel.GetInstance().TurnCreate.SelectedEPS.EpsName;
            OfficeName = office.OfficeName;
            Address = office.Address;
            PhoneOffice = office.PhoneOffice;
            SchedulerAttetion = office.SchedulerAttention;
            TurnToWait = office.TurnsToWait;
            TimeToWait = office.TimeToWait;

            LoadMessages();
        }
        #endregion

        #region Methods
        /// <summary>
        /// async void: a CMS failure is only logged and MessageRecorder stays unset.
        /// </summary>
        private async void LoadMessages()
        {
            try
            {
                MessageRecorder = (await contentService.GetMessageByName(NameCodeCMS.CREAR_TURNO)).Content;
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error en TurnConfirmCreateViewModel/LoadMessages", ex);
            }
        }

        /// <summary>
        /// On "No" it returns before the indicator is shown; finally still switches the indicator
        /// off.
        /// </summary>
        private async void ConfirmTurn(object obj)
        {
            try
            {
                MessageCMSModel message = await contentService.GetMessageByName(NameCodeCMS.CONFIRMAR_TURNO);
                if (!await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Sí", "No"))
                {
                    return;
                }

                MessagesHelper.LoadActivityIndicator(true);
                // An empty token stops the flow with the generic error alert, without logging.
                string tokenId = await apiService.Get_Token(_urls.URL_BASE_TURN, _urls.LOGIN_TURN, _urls.USER_NAME, _urls.PASSWORD);
                if (string.IsNullOrEmpty(tokenId))
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                UserModel user = MainViewModel.GetInstance().UserInfo;
                // The user's name and turn email come from the shared UserInfo; PendingTurns
                // repeats the office's queue length.
                TurnCreateModel model = new TurnCreateModel
                {
                    Room = new Room { Office = new Office { Id = office.OfficeId } },
                    Service = new Service { Id = office.ServiceId },
                    Entity = new Entity { Id = office.EntityId },
                    PendingTurns = office.TurnsToWait,
                    User = new UserCiel { GivenName = user.GivenName, SurnNames = user.SurnNames, Email = user.EmailTurn, Security = true }
                };

                //Respuesta: códigos del resultado y los turnos activos de la oficina (el primero es el que se atiende, el último el creado)
                APIResponse response = await apiService.Post<TurnCreateModel, APIResultTurnActives>(_urls.URL_BASE_TURN, _urls.SERVICE_PRE_FIX_TURN,
                    _urls.CONTROLLER_TURN_CREATE, _urls.TYPE_TOKEN_BEARER, tokenId, model);

                APIResultTurnActives result = response.Result as APIResultTurnActives;
                // When IsSuccess is false, failed is a new Resultado, so the error branch runs.
                // Otherwise it is the first result whose code is not "100", or null when all are
                // "100".
                Resultado failed = !response.IsSuccess ? new Resultado() : result.Result.FirstOrDefault(a => !a.Codigo.Equals("100"));
                if (failed != null)
                {
                    // Code "101" maps to MAX_TURNOS and "102" to TURN_OUT_OF_DAY; any other code,
                    // including that of the new Resultado, maps to TURNO_NO_CREADO.
                    string nameCode = failed.Codigo == "101" ? NameCodeCMS.MAX_TURNOS : failed.Codigo == "102" ? NameCodeCMS.TURN_OUT_OF_DAY : NameCodeCMS.TURNO_NO_CREADO;
                    message = await contentService.GetMessageByName(nameCode);
                    await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                    return;
                }

                MainViewModel.GetInstance().TurnCreated = new TurnCreatedViewModel();
                // Passes the created turn's number, then the number of the turn being served; an
                // empty TurnsActives list throws and lands in the catch.
                await MainViewModel.GetInstance().TurnCreated.InitializateViewModel(result.TurnsActives.Last().Number, result.TurnsActives.First().Number);

                // The confirmation screens leave the navigation stack before TurnCreatedPage is
                // pushed modally on top of the root.
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                await MainViewModel.GetInstance().NavigationHandler.PushModalAsync(new TurnCreatedPage(), true);
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error en TurnConfirmCreateViewModel/ConfirmTurn", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        } // End Method ConfirmTurn
        #endregion
    }
}
