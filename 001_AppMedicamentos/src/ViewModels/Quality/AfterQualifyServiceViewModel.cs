/*
 * Drives the screen shown after a service has been rated. InitializatePage loads a fixed title and
 * a message from the content service, and the back command closes the modal and rebuilds the home
 * screen. Title and message use SetProperty, so bound labels refresh when they are assigned.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Quality
{
    /// <summary>
    /// Representa la lógica de presentación para la lógica de presentación del mensaje de calificacion se realizo correctamente
    /// </summary>
    public class AfterQualifyServiceViewModel : BaseViewModel
    {
        #region Attributes

        private string pageTitle;
        private string pageMessage;

        private readonly ApiService apiService;
        private readonly IApiContentManagerService contentService;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Titulo de pagina
        /// </summary>
        public string PageTitle
        {
            get { return this.pageTitle; }
            set { SetProperty(ref this.pageTitle, value); }
        }

        /// <summary>
        /// Mensaje de pagina
        /// </summary>
        public string PageMessage
        {
            get { return this.pageMessage; }
            set { SetProperty(ref this.pageMessage, value); }
        }

        public ICommand BackToMainPageCommand
        {
            get { return new Command(this.BackToMainPage); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AfterQualifyServiceViewModel()
        {
            contentService = new ApiContentManagerService();
            apiService = new ApiService();

            // The URL set for the base class is created before Log, because Log receives it
            // together with the API service.
            _urls = new UrlMedicamentos();

            Log = new Services.Log(apiService, _urls);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Inicializa el modelo de vista
        /// </summary>
        public async Task InitializatePage()
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // Only the message text comes from the content service. If that call fails, the
                // title is already set but the message is not.
                this.PageTitle = "¡Gracias!";
                this.PageMessage = (await contentService.GetMessageByName("PEDIDO_CALIFICADO")).Content;
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error AfterQualifyServiceViewModel/InitializatePage Method", ex);
                // A failure is both logged and shown to the user, and the indicator is hidden
                // afterwards on either path.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }

            MessagesHelper.LoadActivityIndicator(false);
        }

        async void BackToMainPage(object obj)
        {
            // The modal is popped first. Then a new HomeViewModel replaces the singleton's Home
            // and is initialized.
            await MainViewModel.GetInstance().NavigationHandler.PopModalAsync(true);
            MainViewModel.GetInstance().Home = new HomeViewModel();
            await MainViewModel.GetInstance().Home.InitializateViewModel();
        }

        #endregion Methods
    }
}
