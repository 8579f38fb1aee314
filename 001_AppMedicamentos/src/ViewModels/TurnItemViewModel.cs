using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Turns;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Views.Turns;
using Plugin.Geolocator;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// One instance per row of the turns list, built by TurnViewModel.MappingToModel, so every row
    /// carries its own cancel command and its own service objects.
    /// </summary>
    public class TurnItemViewModel : TurnItemModel
    {
        #region Attributes
        /// <summary>Atributo para accesar al apiService</summary>
        private readonly ApiService apiService;

        /// <summary>Atributo para accesar a los urls</summary>
        private UrlMedicamentos _urls;

        /// <summary>Implementación de atributo de la interfaz IAnalyticsService </summary>
        private IAnalyticsService analyticsService;

        /// <summary>Implementación de la interfaz IApiContentManagerService encargada de obtener el contenido almacenado en CMS </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        #endregion

        #region Command
        /// <summary>Commando para procesar cancelación de un turno </summary>
        public System.Windows.Input.ICommand TurnCancelCommand => new Command(CancelTurn);

        #endregion Command

        #region Constructor
        /// <summary>Constructor por defecto</summary>
        public TurnItemViewModel()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            // A platform implementation must be registered. The analytics call runs inside the try
            // after a successful cancel, so a null service here would end a completed cancellation
            // in the generic error alert.
            analyticsService = DependencyService.Get<IAnalyticsService>();
        }
        #endregion Constructor

        #region Methods
        /// <summary>Método para gestionar la cancelación de un turno </summary> 
        private async void CancelTurn(Object data)
        {
            // If the user answers No, nothing else runs, and the activity indicator is never
            // shown.
            MessageCMSModel message = await contentService.GetMessageByName("CANCELAR_TURNO");
            if (await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Sí", "No"))
            {
                MessagesHelper.LoadActivityIndicator(true);

                try
                {
                    // data is the command parameter holding the turn id, so "42" becomes 42 and
                    // null becomes 0. A non-numeric value makes Convert throw, and the catch below
                    // handles it.
                    int turnId = data != null ? System.Convert.ToInt32(data) : 0;
                    //Proceso para consumir el Web API y obtener el token de acceso
                    string tokenId = await apiService.Get_Token(_urls.URL_BASE_TURN, _urls.LOGIN_TURN,
                                                                _urls.USER_NAME, _urls.PASSWORD);

                    // Without a token no cancel request is sent. The flow ends at the root page.
                    if (String.IsNullOrEmpty(tokenId))
                    {
                        await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                        //Desbloqueo principal
                        await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    }
                    else
                    {
                        // CancelTurnById already shows its own error alert when it fails, so a
                        // false result adds no message and leaves the current page in place.
                        bool returned = await CancelTurnById(tokenId, turnId);

                        if (returned)
                        {
                            // Evento para el análisis
                            analyticsService.LogEvent("select_content", "Cancelar_Turno", "Turno_Cancelado");

                            message = await contentService.GetMessageByName("TURNO_CANCELADO");
                            await Application.Current.MainPage.DisplayAlert("Exitoso", message.Content, "Aceptar");

                            //REiniciando turno
                            MainViewModel.GetInstance().Turn = new TurnViewModel();
                            // The new TurnViewModel starts loading turns in its constructor, so it
                            // is created before the pop. The fresh TurnPage then shows the list
                            // without the cancelled turn.
                            await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);

                            //Regresar a página Principal
                            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new TurnPage(), true);
                        }
                    }
                }
                catch (Exception)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                    //Desbloqueo principal
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                }
                // This runs after both the try and the catch, because the catch does not rethrow.
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>Método encargado de solicitar la acción de cancelar un turno </summary>
        private async Task<bool> CancelTurnById(string tokenId, int turnId)
        {
            // This stays false unless every returned code is "100".
            bool result = false;

            //Crear parámetros a enviar a web service SIR
            TurnCancelModel model = new TurnCancelModel()
            {
                TurnId = turnId,
                MotiveId = 10,
                EntityId = 34
            };

            //Consumo del servicio que cancela el turno
            APIResponse response = await apiService.Post<TurnCancelModel, APIModels.APIResultTurnActives>(
                    _urls.URL_BASE_TURN, _urls.SERVICE_PRE_FIX_TURN, _urls.CONTROLLER_TURN_CANCEL,
                          _urls.TYPE_TOKEN_BEARER, tokenId, model);

            // If Result is not an APIResultTurnActives, the cast yields null. The resulting
            // exception reaches the catch in CancelTurn.
            if (response.IsSuccess)
            {
                //Valida que se encontró el turno a consultar
                if ((response.Result as APIModels.APIResultTurnActives).Result.Any(a => (!a.Codigo.Equals("100"))))
                {
                    // Any code other than "100" counts as failure. Codes "100","100" succeed;
                    // "100","200" fail. An empty list counts as success, because Any returns false
                    // on it.
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                }
                else
                {
                    // Solicitud completada con éxito
                    result = true;
                }
            }
            else
            {
                // A non-success response shows the alert here, and the caller only receives false.
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            return result;
        }
        #endregion Methods
    }
}
