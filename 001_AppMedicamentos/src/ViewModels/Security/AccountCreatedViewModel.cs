using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Views.Security;
using System.Windows.Input;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;

namespace AppMedicamentos.ViewModels.Security
{
    /// <summary>
    /// Class AccountCreatedViewModel.
    /// Implements the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class AccountCreatedViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// The main view model
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// The content service
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        #endregion

        #region Properties
        /// <summary>
        /// The title message
        /// </summary>
        private string titleMessage;
        /// <summary>
        /// Gets or sets the title message.
        /// </summary>
        /// <value>The title message.</value>
        public string TitleMessage
        {
            get => titleMessage;
            set => SetProperty(ref titleMessage, value);
        }

        /// <summary>
        /// Gets the know more command.
        /// </summary>
        /// <value>The know more command.</value>
        public ICommand KnowMoreCommand
        {
            get { return new Command(async obj => await KnowMore(obj)); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountCreatedViewModel" /> class.
        /// </summary>
        public AccountCreatedViewModel()
        {
            mainViewModel = MainViewModel.GetInstance();
            Log = new Log();
        }

        /// <summary>
        /// Inicializates the view model.
        /// </summary>
        public async Task InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);

            MessageCMSModel messageCMS = new MessageCMSModel();
            messageCMS = await contentService.GetMessageByName("CREAR_CUENTA");
            TitleMessage = messageCMS.Content;
            MessagesHelper.LoadActivityIndicator(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Knows the more.
        /// </summary>
        private async Task KnowMore(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                mainViewModel.Carousel = new CarouselViewModel();
                Application.Current.MainPage = new NavigationPage(new Views.Security.CarouselPage());                
                await mainViewModel.Carousel.InitializeViewModel();
            }
            catch (Exception e)
            {
                await Log.TraceLogError("Error en AccountCreatedViewModel/KnowMore", e);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion
    }
}
