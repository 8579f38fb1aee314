using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System.Windows.Input;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using AppMedicamentos.Views.Turns;

namespace AppMedicamentos.ViewModels.Turns
{
    /// <summary>
    /// Class TurnCreatedViewModel.
    /// Implements the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class TurnCreatedViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// The page title
        /// </summary>
        private string pageTitle;
        /// <summary>
        /// Gets or sets the page title.
        /// </summary>
        /// <value>The page title.</value>
        public string PageTitle { get { return pageTitle; } set { SetProperty(ref pageTitle, value); } }

        /// <summary>
        /// The turn code
        /// </summary>
        private string turnCode;
        /// <summary>
        /// Gets or sets the turn code.
        /// </summary>
        /// <value>The turn code.</value>
        public string TurnCode { get { return turnCode; } set { SetProperty(ref turnCode, value); } }

        /// <summary>
        /// The last turn message
        /// </summary>
        private string lastTurnMessage;
        /// <summary>
        /// Gets or sets the last turn message.
        /// </summary>
        /// <value>The last turn message.</value>
        public string LastTurnMessage { get { return lastTurnMessage; } set { SetProperty(ref lastTurnMessage, value); } }

        /// <summary>
        /// The message remenver
        /// </summary>
        private string messageRemenver;
        /// <summary>
        /// Gets or sets the message remenver.
        /// </summary>
        /// <value>The message remenver.</value>
        public string MessageRemenver { get { return messageRemenver; } set { SetProperty(ref messageRemenver, value); } }

        /// <summary>
        /// Gets the back to main page command.
        /// </summary>
        /// <value>The back to main page command.</value>
        public ICommand BackToMainPageCommand
        {
            // A new Command is returned on each read. It holds no state, so this has no effect on
            // behaviour.
            get { return new Command(BackToMainPage); }
        }
        /// <summary>
        /// Gets the see turns page command.
        /// </summary>
        /// <value>The see turns page command.</value>
        public ICommand SeeTurnsPageCommand
        {
            get { return new Command(SeeTurnsPage); }
        }

        #endregion

        #region Variables
        /// <summary>
        /// The content service
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        /// <summary>
        /// The API service
        /// </summary>
        private readonly ApiService apiService;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TurnCreatedViewModel" /> class.
        /// </summary>
        public TurnCreatedViewModel()
        {
            _urls = new UrlMedicamentos();
            apiService = new ApiService();
        }

        /// <summary>
        /// Inicializates the view model.
        /// </summary>
        /// <param name="pTurnCode">The p turn code.</param>
        /// <param name="pCurrentTurn">The p current turn.</param>
        public async Task InitializateViewModel(string pTurnCode, string pCurrentTurn)
        {
            PageTitle = "¡Tu turno ha sido creado exitosamente!";
            TurnCode = pTurnCode;
            // Synchronous despite async: it awaits nothing and returns a completed task. With
            // pCurrentTurn "A12" the text reads "Actualmente estamos en el turno A12 …". The five
            // minutes is fixed text, not computed.
            LastTurnMessage = $"Actualmente estamos en el turno {pCurrentTurn} Aproximadamente en 5 minutos será tu turno.";
            MessageRemenver = "Recuerda llegar a tiempo";
        }

        /// <summary>
        /// Backs to main page.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void BackToMainPage(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            // Home is refreshed before the modal closes, so the page underneath is up to date when
            // it reappears.
            await MainViewModel.GetInstance().Home.InitializateViewModel();
            await MainViewModel.GetInstance().NavigationHandler.PopModalAsync(true);
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Sees the turns page.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void SeeTurnsPage(object obj)
        {
            try
            {
                // The modal is closed first, so TurnPage is pushed onto the main navigation stack
                // rather than above the modal.
                await MainViewModel.GetInstance().NavigationHandler.PopModalAsync(true);

                // A new instance is needed because loading only happens in the TurnViewModel
                // constructor.
                MainViewModel.GetInstance().Turn = new TurnViewModel();
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new TurnPage(), true);
            }
            catch (Exception e)
            {
                MessageCMSModel messageCMS = await contentService.GetMessageByName("PARAMETERS_EMPTY");
                await MessagesHelper.ShowMessage(messageCMS.Content, "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                MainViewModel.GetInstance().Home = new HomeViewModel();
                // The new HomePage constructor points NavigationHandler at the new stack. The
                // previous navigation history is discarded.
                Application.Current.MainPage = new NavigationPage(new Views.HomePage());
            }
        }
        #endregion
    }
}
