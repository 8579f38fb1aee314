/*
 * Builds the opening screen of an order: it checks whether the current user is registered as
 * vulnerable, then loads content messages by name and arranges them for a carousel.
 * InitializeViewModel must be awaited before the texts are meaningful, and it reads identification
 * data from the shared MainViewModel's UserInfo. OpenNextPageCommand moves on to the page that
 * asks who the order is for, while CreateTurnsCommand shows a cancel confirmation and opens an
 * external turns URL read from the app parameters.
 */
namespace AppMedicamentos.ViewModels.Orders
{
    using AppMedicamentos.APIModels;
    using AppMedicamentos.Helpers;
    using AppMedicamentos.Interface;
    using AppMedicamentos.Models;
    using AppMedicamentos.Models.Orders;
    using AppMedicamentos.Services;
    using AppMedicamentos.Soporte.Framework.Constants;
    using AppMedicamentos.Soporte.Framework.Enumerators;
    using AppMedicamentos.Views.Orders;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    public class OrderStartViewModel : BaseViewModel
    {
        /// <summary>
        /// First text to show 
        /// </summary>
        private string firstText;

        /// <summary>
        /// Second text to show
        /// </summary>
        private string secondText;

        /// <summary>
        /// Thirdt text to show
        /// </summary>
        private string thirdText;

        /// <summary>
        /// Go to portal patient text
        /// </summary>
        private bool goToPortal;

        /// <summary>
        /// TextList to carrousel view
        /// </summary>
        private List<string> textList;

        /// <summary>
        /// The content service
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        /// <summary>
        /// The ApiService created to consult the api WS
        /// </summary>
        private readonly ApiService apiService;

        /// <summary>
        /// The main viewModel instance
        /// </summary>
        private MainViewModel mainViewModel;

        public string FirstText
        {
            get { return firstText; }
            set { SetProperty(ref firstText, value); }
        }

        public string SecondText
        {
            get { return secondText; }
            set { SetProperty(ref secondText, value); }
        }

        public string ThirdText
        {
            get { return thirdText; }
            set { SetProperty(ref thirdText, value); }
        }

        public List<string> TextList
        {
            get { return textList; }
            set { SetProperty(ref textList, value); }
        }

        /// <summary>
        /// True only for users not found vulnerable, set in InitializeViewModel together with the
        /// third text.
        /// </summary>
        public bool ShowRedirectToPortalWhenNoVulnerable
        {
            get { return goToPortal; }
            set { SetProperty(ref goToPortal, value); }
        }

        /// <summary>
        /// Each read of this property creates a new Command instance around OpenNextPage.
        /// </summary>
        public ICommand OpenNextPageCommand
        {
            get => new Command(OpenNextPage);
        }
        public ICommand CreateTurnsCommand
        {
            get => new Command(CreateTurns);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStartViewModel"/> class.
        /// </summary>
        public OrderStartViewModel()
        {
            this.mainViewModel = MainViewModel.GetInstance();
            // One UrlMedicamentos instance is shared by the api service, the content service and
            // the log so all use the same endpoints.
            this._urls = new UrlMedicamentos();
            this.apiService = new ApiService(this._urls);
            // Replaces the instance created at the field declaration with one built on the shared
            // api service and URLs.
            this.contentService = new ApiContentManagerService(this.apiService, this._urls);
            this.Log = new Log(this.apiService, this._urls);
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <returns>The task to execute</returns>
        public async Task InitializeViewModel()
        {
            // Token for the vulnerability endpoint, passed as the bearer credential of the request
            // below.
            string token = await this.apiService.Get_Token(this._urls.URL_BASE_PATIENT_VULNERABILITY, this._urls.CONTROLLER_LOGIN_ORDER, "YOUR_USER_NAME", "YOUR_PASSWORD");
            // The query string carries the identification type and number from UserInfo, so
            // UserInfo must already be set.
            var responseVulnerable = await this.apiService.GetWithParameters<APIVulnerablePacientResult>(
            this._urls.URL_BASE_PATIENT_VULNERABILITY,
            this._urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
            string.Empty,
            this._urls.TYPE_TOKEN_BEARER,
            token,
            $"?tipoIdentificacion={this.mainViewModel.UserInfo.IdentificationType}&identificacion={this.mainViewModel.UserInfo.Identification}");

            // A failed request counts as not vulnerable; a successful one counts as vulnerable
            // only when Resultado.Codigo equals the string "100".
            var IsVulnerable = responseVulnerable.IsSuccess && ((APIVulnerablePacientResult)responseVulnerable.Result).Resultado.Codigo == "100";

            MessageCMSModel message = null;
            if (IsVulnerable)
            {
                message = await this.contentService.GetMessageByName("FIRST_TEXT_TO_START_ORDER_VULNERABLE");
            }
            else
            {
                message = await this.contentService.GetMessageByName("FIRST_TEXT_TO_START_ORDER");
            }

            this.FirstText = message.Content;
            message = await this.contentService.GetMessageByName("SECOND_TEXT_TO_START_ORDER");
            this.SecondText = message.Content;

            // Vulnerable users get their own third text and no portal redirect; all others get the
            // redirect flag and the non-vulnerable third text.
            if (IsVulnerable)
            {
                this.ShowRedirectToPortalWhenNoVulnerable = false;
                message = await this.contentService.GetMessageByName("THIRD_TEXT_TO_START_ORDER");
            }
            else
            {
                this.ShowRedirectToPortalWhenNoVulnerable = true;
                message = await this.contentService.GetMessageByName("THIRD_TEXT_TO_START_ORDER_NO_VULNERABLE");
            }

            this.ThirdText = message.Content;

            // Order is reversed from the text numbering: a non-vulnerable user gets [Third,
            // Second, First], a vulnerable user only [Second, First], since their third text is
            // kept in ThirdText but not shown in the carousel.
            var list = new List<string>();
            if (!IsVulnerable)
            {
                list.Add(this.ThirdText);
            }

            list.Add(this.SecondText);
            list.Add(this.FirstText);
            this.TextList = list;
        }

        private async void OpenNextPage(object obj)
        {
            await this.mainViewModel.NavigationHandler.PushAsync(new WhoCreatePage(), true);
        }

        /// <summary>
        /// Creates the turns when user is not wanted to continue with the order.
        /// </summary>
        private async void CreateTurns()
        {
            // The confirmation message is awaited before the turns link is opened.
            var messageTurns = await this.contentService.GetMessageByName(    "MESSAGE_CONFIRM_CANCEL_ORDER");
            await MessagesHelper.ShowMessage(messageTurns.Content, "Alerta", "Aceptar");

            // The configured value must be a valid absolute URI, otherwise the Uri constructor
            // throws.
            Xamarin.Forms.Device.OpenUri(new Uri(
                    this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.URL_ORRDER_TURN)));
        }
    }
}
