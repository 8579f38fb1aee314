/*
 * Lets the user rate an order. Qualify starts at 1 and Comments starts empty. SendQualifyCommand
 * first gets a token, then PUTs a status change with the action "calificar". Only when both steps
 * succeed does it close the current modal and push the after-qualify page, whose view model is
 * stored on the shared MainViewModel singleton. LoadValues runs separately and must be awaited by
 * the owner to fill the prompt text. Failures show a generic alert, and exceptions are also
 * logged.
 */
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.ViewModels.Quality;
using AppMedicamentos.Views.Quality;
using AppMedicamentos.Models;
using AppMedicamentos.Soporte.Framework;
using Xamarin.Forms;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;

namespace AppMedicamentos.ViewModels
{
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public class QualifyServiceViewModel: BaseViewModel
    {
        #region Services
        readonly IApiContentManagerService contentService = new ApiContentManagerService();
        readonly ApiService apiService;
        #endregion

        #region Attributes

        private string orderId;
        private int qualify;
        private string comments;
        private string message;
        MainViewModel mainViewModel;

        #endregion

        #region Properties

        public int Qualify
        {
            get
            {
                return qualify;
            }

            set
            {
                SetProperty(ref qualify, value);

            }
        }

        public string Comments
        {
            get
            {
                return comments;
            }
            set
            {
                SetProperty(ref comments, value);
            }
        }

        public string Message
        {
            set
            {
                SetProperty(ref message, value);
            }

            get
            {
                return message;
            }

        }

        public string OrderId
        {
            set
            {
                SetProperty(ref orderId, value);
            }

            get
            {
                return orderId;
            }

        }

        #endregion

        #region Commands

        public ICommand SendQualifyCommand
        {
            get { return new Command(SendQualify); }
        }

        #endregion
        #region Methods

        public QualifyServiceViewModel(string orderId)
        {
            // The API service and URL set must exist before Log is built, because Log is
            // constructed from both.
            this.apiService = new ApiService();
            this._urls = new UrlMedicamentos();
            Log = new AppMedicamentos.Services.Log(this.apiService, this._urls);

            // The shared singleton supplies the user id for the request and the navigation handler
            // used after sending.
            this.mainViewModel = MainViewModel.GetInstance();

            this.OrderId = orderId;
            this.Qualify = 1;
            this.Comments = string.Empty;
        }

        public async Task<bool> LoadValues()
        {
            var message = await contentService.GetMessageByName("CALIFICAR_PEDIDO");
            // Writes the backing field directly instead of the Message property, so this
            // assignment goes through no SetProperty call.
            this.message = message.Content;
            return true;
        }
       
        /// <summary>
        /// Returns the token, or an empty string after showing an alert when authentication reports
        /// failure; SendQualify treats an empty result as a reason to stop.
        /// </summary>
        private async Task<string> GetToken()
        {
            var token = string.Empty;

            var responseAuth = await apiService.GetToken(_urls.URL_BASE_ORDER, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);

            if (!responseAuth.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                return token;
            }

            token = responseAuth.Result.ToString();

            return token;
        }

        /// <summary>
        /// Builds the status-change payload from the current order id, rating, comments and user,
        /// and PUTs it with a bearer token. It returns true only if the response succeeds and its
        /// result code is "100"; anything else shows an alert and returns false.
        /// </summary>
        private async Task<bool> SendQualifiService(string token) {
            bool resultado = true;

            var changeOrderStatus = new ChangeOrderStatusModel
            {
                Action = "calificar",
                Code = this.OrderId,
                Qualification = this.Qualify.ToString(),
                CommentQualification = Comments,
                userUpdate = this.mainViewModel.UserInfo.UserID
            };

            var qualifyResponse = await apiService.Put<ChangeOrderStatusModel, Resultado>(
                _urls.URL_BASE_ADDRESSHISTORY, _urls.SERVICE_PRE_FIX_ORDER, _urls.CONTROLLER_ORDERCHANGESTATUS,
                _urls.TYPE_TOKEN_BEARER, token, changeOrderStatus);

            // The || short-circuits, so the cast and the Codigo read happen only when IsSuccess is
            // true.
            if (!qualifyResponse.IsSuccess || !((Resultado)qualifyResponse.Result).Codigo.Equals("100"))
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                resultado =  false;
            }
            else {
                resultado = true;
            }
            return resultado;
        }

        private async void SendQualify(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                var token = await this.GetToken();
                // The && order means SendQualifiService is called only with a non-empty token.
                if (!string.IsNullOrEmpty(token) && await this.SendQualifiService(token))
                {
                    // The rating modal is popped first, so the after-qualify page is pushed in its
                    // place rather than on top of it.
                    await this.mainViewModel.NavigationHandler.PopModalAsync(true);

                    this.mainViewModel.AfterQualifyService = new AfterQualifyServiceViewModel();
                    // InitializatePage completes before the page is pushed.
                    await this.mainViewModel.AfterQualifyService.InitializatePage();
                    await this.mainViewModel.NavigationHandler.PushModalAsync(new AfterQualifyServicePage(), true);
                }
            }
            catch (System.Exception e)
            {
                // The error is logged before the alert is awaited, and the indicator is turned off
                // after either path.
                await Log.TraceLogError("Error QualifyServiceViewModel/SendQualify Method", e);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            
            MessagesHelper.LoadActivityIndicator(false);
        }

        #endregion

    }
}
