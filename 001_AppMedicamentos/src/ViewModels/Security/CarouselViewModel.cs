using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Security;
using AppMedicamentos.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Security
{
    /// <summary>
    /// Class CarouselViewModel.
    /// Implements the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class CarouselViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// The main view model
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// The steps dictionary
        /// </summary>
        private Dictionary<int, CarouselModel> stepsDictionary;
        /// <summary>
        /// The step current
        /// </summary>
        private short stepCurrent;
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
        /// The message
        /// </summary>
        private string message;
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        /// <summary>
        /// The is visible back
        /// </summary>
        private bool isVisibleBack;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible back.
        /// </summary>
        /// <value><c>true</c> if this instance is visible back; otherwise, <c>false</c>.</value>
        public bool IsVisibleBack
        {
            get => isVisibleBack;
            set => SetProperty(ref isVisibleBack, value);
        }

        /// <summary>
        /// The is visible next
        /// </summary>
        private bool isVisibleNext;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible next.
        /// </summary>
        /// <value><c>true</c> if this instance is visible next; otherwise, <c>false</c>.</value>
        public bool IsVisibleNext
        {
            get => isVisibleNext;
            set => SetProperty(ref isVisibleNext, value);
        }

        /// <summary>
        /// The icon
        /// </summary>
        private string iconStep;
        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public string IconStep
        {
            get => iconStep;
            set => SetProperty(ref iconStep, value);
        }

        /// <summary>
        /// The progress bar
        /// </summary>
        private decimal progressStep;
        /// <summary>
        /// Gets or sets the progress bar.
        /// </summary>
        /// <value>The progress bar.</value>
        public decimal ProgressStep
        {
            get => progressStep;
            set => SetProperty(ref progressStep, value);
        }

        /// <summary>
        /// The is latest
        /// </summary>
        private bool isLatest;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is latest.
        /// </summary>
        /// <value><c>true</c> if this instance is latest; otherwise, <c>false</c>.</value>
        public bool IsLatest
        {
            get => isLatest;
            set => SetProperty(ref isLatest, value);
        }

        /// <summary>
        /// Gets the back to home command.
        /// </summary>
        /// <value>The back to home command.</value>
        public ICommand BackToHomeCommand
        {
            get { return new Command(BackToHome); }
        }

        /// <summary>
        /// Gets the back step command.
        /// </summary>
        /// <value>The back step command.</value>
        public ICommand BackStepCommand
        {
            get { return new Command(BackStep); }
        }

        /// <summary>
        /// Gets the next step command.
        /// </summary>
        /// <value>The next step command.</value>
        public ICommand NextStepCommand
        {
            get { return new Command(NextStep); }
        }        

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CarouselViewModel" /> class.
        /// </summary>
        public CarouselViewModel()
        {   
            mainViewModel = MainViewModel.GetInstance();
            Log = new Log();
            stepCurrent = 1;
        }

        /// <summary>
        /// Inicializates the view model.
        /// </summary>
        public async Task InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);

            MessageCMSModel messageCMSTitle = new MessageCMSModel();
            MessageCMSModel messageCMSMessage = new MessageCMSModel();
            messageCMSTitle = await contentService.GetMessageByName("INTRO_STEP1_TITLE");
            messageCMSMessage = await contentService.GetMessageByName("INTRO_STEP1_MESSAGE");
            
            stepsDictionary = new Dictionary<int, CarouselModel>();
            stepsDictionary.Add(1, new CarouselModel { TitleMessage = messageCMSTitle.Content, Message = messageCMSMessage.Content, IconStep = "Icon_FaceHappy", IsVisibleBack = false, IsVisibleNext = true });

            messageCMSTitle = await contentService.GetMessageByName("INTRO_STEP2_TITLE");
            messageCMSMessage = await contentService.GetMessageByName("INTRO_STEP2_MESSAGE");

            stepsDictionary.Add(2, new CarouselModel { TitleMessage = messageCMSTitle.Content, Message = messageCMSMessage.Content, IconStep = "PedirMedicametos", IsVisibleBack = true, IsVisibleNext = true });

            messageCMSTitle = await contentService.GetMessageByName("INTRO_STEP3_TITLE");
            messageCMSMessage = await contentService.GetMessageByName("INTRO_STEP3_MESSAGE");

            stepsDictionary.Add(3, new CarouselModel { TitleMessage = messageCMSTitle.Content, Message = messageCMSMessage.Content, IconStep = "Icon_Turns", IsVisibleBack = true, IsVisibleNext = false });

            GetStepCurrent();
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Goes back one step.
        /// </summary>
        private void BackStep(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            stepCurrent--;
            GetStepCurrent();
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Shows the current step.
        /// </summary>
        private void GetStepCurrent()
        {

            decimal progress = 100 / ((decimal)stepsDictionary.Count * 100);
            var currentStep = stepsDictionary.Where(w => w.Key.Equals((int)stepCurrent)).FirstOrDefault();
            TitleMessage = currentStep.Value.TitleMessage;
            Message = currentStep.Value.Message;
            ProgressStep = progress * currentStep.Key;
            IsVisibleBack = currentStep.Value.IsVisibleBack;
            IsVisibleNext = currentStep.Value.IsVisibleNext;
            IconStep = currentStep.Value.IconStep;
            IsLatest = stepCurrent == stepsDictionary.Count;
        }

        /// <summary>
        /// Goes forward one step.
        /// </summary>
        private void NextStep(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            stepCurrent++;
            GetStepCurrent();
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Backs to home.
        /// </summary>
        private async void BackToHome(object obj)
        {
            mainViewModel.ConfigurationApp.CreateFileFirstTime();
            mainViewModel.Home = new HomeViewModel();
            Application.Current.MainPage = new NavigationPage(new Views.HomePage());
            await mainViewModel.Home.InitializateViewModel();
        }
        #endregion
    }
}
