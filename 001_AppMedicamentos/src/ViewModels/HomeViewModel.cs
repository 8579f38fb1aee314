/*
 * Drives the home screen. The constructor copies the user's names from the shared MainViewModel
 * and creates the API, log, analytics and URL helpers, and InitializateViewModel runs when the
 * screen loads. On the first run that method only shows the carousel. On later runs it checks the
 * connection, gets a token, loads the remote parameters into MainViewModel.Parameters and, with
 * the same token, looks for a delivered order still awaiting a rating. The commands read those
 * parameters to decide whether ordering is enabled and which external addresses to open, and they
 * push pages through the shared navigation handler.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Configuration;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels.Configuration;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.ViewModels.Security;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using AppMedicamentos.Views.Turns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>Home View Model</summary>
    public class HomeViewModel : BaseViewModel
    {
        #region Directivas
        /// <summary>
        /// Used only to fetch the MESSAGE_MODULE_OFF text shown when ordering is disabled.
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        /// <summary>
        /// Makes the connection check, the token request and both GET calls in
        /// InitializateViewModel and GetOrders.
        /// </summary>
        private readonly ApiService apiService;
        private MainViewModel mainViewModel;
        #endregion
        #region Properties

        /// <summary>The image home URL</summary>
        private string imageHomeUrl;
        /// <summary>Sets the Image path home property</summary>
        public string ImageHomeUrl
        {
            get { return imageHomeUrl; }
            set { this.SetProperty(ref this.imageHomeUrl, value); }
        }

        /// <summary>The given name</summary>
        private string givenName;

        /// <summary>Sets the GivenName property</summary>
        public string GivenName
        {
            get => givenName;
            set => SetProperty(ref givenName, value);
        }

        /// <summary>The surn name</summary>
        private string surnName;

        /// <summary>Sets the SurnName property</summary>
        public string SurnName
        {
            get => surnName;
            set => SetProperty(ref surnName, value);
        }
        #endregion

        #region Commands

        /// <summary>Gets the add new order command.</summary>
        public ICommand CreateOrdersCommand => new Command(CreateOrders);

        /// <summary>Gets the consult my orders command.</summary>
        public ICommand ConsultOrdersCommand => new Command(ConsultOrders);

        /// <summary>Gets the create turns command.</summary>
        public ICommand CreateTurnsCommand => new Command(CreateTurns);

        /// <summary>Gets the consult turns command.</summary>
        public ICommand ConsultTurnsCommand => new Command(ConsultTurns);

        /// <summary>Gets the buy medicine command.</summary>
        public ICommand BuyMedicineCommand => new Command(BuyMedicine);
        #endregion

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="HomeViewModel" /> class.</summary>
        public HomeViewModel()
        {
            ImageHomeUrl = "MainImage.png";
            apiService = new ApiService();
            Log = new Log();

            analyticsService = DependencyService.Get<IAnalyticsService>();
            mainViewModel = MainViewModel.GetInstance();
            _urls = new UrlMedicamentos();
            // UserInfo must be set on the shared MainViewModel before the home screen is built;
            // the names are copied once and not refreshed later.
            GivenName = mainViewModel.UserInfo.GivenName;
            SurnName = mainViewModel.UserInfo.SurnNames;
        }

        #endregion

        #region Methods

        /// <summary>Creates the orders.</summary>
        private async void CreateOrders()
        {
            MessagesHelper.LoadActivityIndicator(true);

            // Ordering is enabled only when the OrderModule parameter is exactly the string "1";
            // any other value shows the MESSAGE_MODULE_OFF text instead. Parameters must already
            // be loaded, which InitializateViewModel does on a non-first run.
            if (mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.OrderModule).Equals("1"))
            {
                mainViewModel.OrderStart = new OrderStartViewModel();
                await mainViewModel.OrderStart.InitializeViewModel();
                await OpenPage(new OrderStartPage());
            }
            else
            {
                var messageCMSModel = await contentService.GetMessageByName("MESSAGE_MODULE_OFF");
                await MessagesHelper.ShowMessage(messageCMSModel.Content, "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            // Both branches end here, so the indicator is hidden after either the page push or the
            // message.
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>Consults the orders.</summary>
        private async void ConsultOrders()
        {
            MessagesHelper.LoadActivityIndicator(true);

            mainViewModel.OrderStatus = new OrderStatusViewModel();
            await mainViewModel.OrderStatus.InitializeViewModel();
            await OpenPage(new OrderStatusPage());

            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>Opens the turns booking address.</summary>
        private async void CreateTurns()
        {
            // Opens the URLTurns parameter through the platform rather than inside the app; the
            // value must be an absolute URI or the Uri constructor throws.
            Device.OpenUri(new Uri(mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.URLTurns)));
        }

        /// <summary>Consults the turns.</summary>
        /// <param name="obj">The object.</param>
        private async void ConsultTurns(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);

            // The turn view model is created but not initialized before TurnPage is pushed.
            mainViewModel.Turn = new TurnViewModel();
            await OpenPage(new TurnPage());

            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>Buys the drugs.</summary>
        /// <param name="obj">The object.</param>
        private async void BuyMedicine(object obj)
        {
            // Same pattern as CreateTurns, using the URLPurchaseMedicine parameter.
            Device.OpenUri(new Uri(mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.URLPurchaseMedicine)));
        }

        /// <summary>
        /// Opens the turn page.
        /// </summary>
        private async void OpenTurnPage()
        {
            mainViewModel.Turn = new TurnViewModel();
            await OpenPage(new TurnPage());
        }

        /// <summary>Opens the page.</summary>
        /// <param name="pageToPush">The page to push.</param>
        private async Task OpenPage(Page pageToPush)
        {
            // Every page push from this class goes through the shared NavigationHandler with
            // animation on.
            await mainViewModel.NavigationHandler.PushAsync(pageToPush, true);
        }

        /// <summary>Gets the orders.</summary>
        /// <param name="tokenId">The tokenId.</param>
        private async Task<OrderStatusItemViewModel> GetOrders(string tokenId)
        {
            List<OrderStatusItemViewModel> Orders = new List<OrderStatusItemViewModel>();
            OrderStatusItemViewModel orderToQualify = null;
            // Requests the current user's orders, filling PARAMETERS_ORDERSTATUS with the user's
            // identification type and number and sending the token as a Bearer token.
            APIResponse response = await apiService.GetWithParameters<List<OrderStatusItemViewModel>>(
                   _urls.URL_BASE_ORDER,
                   _urls.SERVICE_PRE_FIX_ORDER,
                   _urls.CONTROLLER_ORDERSTATUS,
                   _urls.TYPE_TOKEN_BEARER,
                   tokenId,
                   string.Format(_urls.PARAMETERS_ORDERSTATUS, mainViewModel.UserInfo.IdentificationType, mainViewModel.UserInfo.Identification));

            if (!response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                // On failure the user is alerted, the top page is popped and null is returned, so
                // no rating page follows.
                await mainViewModel.NavigationHandler.PopAsync(true);
            }
            else
            {
                Orders = response.Result as List<OrderStatusItemViewModel>;

                // An empty list, or one where every Identification is null, leaves orderToQualify
                // null.
                if (Orders.Any(a => a.Identification != null))
                {
                    // The order offered for rating is the first one, in response order, whose
                    // Qualification is the literal text "null" and whose status lowercases to
                    // "entregado".
                    orderToQualify = Orders.FirstOrDefault(f => f.Qualification.Equals("null") && f.OrderStatus.ToLower().Equals("entregado"));
                }
            }

            return orderToQualify;
        }
        /// <summary>
        /// Returns false only when an exception is caught; a failed connection check still returns
        /// true after showing its message.
        /// </summary>
        public async Task<bool> InitializateViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // On the first run only the carousel is shown. Parameters and orders are not
                // loaded on that path, so MainViewModel.Parameters keeps whatever it already held.
                if (mainViewModel.ConfigurationApp.IsFirstTime())
                {
                    mainViewModel.Carousel = new CarouselViewModel();
                    await mainViewModel.Carousel.InitializeViewModel();
                    await mainViewModel.NavigationHandler.PushModalAsync(new AppMedicamentos.Views.Security.CarouselPage(), true);
                }
                else
                {
                    var hasConnection = await apiService.CheckConnection();
                    if (hasConnection.IsSuccess)
                    {
                        // One token is fetched here and reused for both the parameter call and
                        // GetOrders.
                        var tokenId = await apiService.Get_Token(_urls.URL_BASE_PARAMETER, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);

                        var parameters = await apiService.GetWithParameters<APIResultParameter>(
                        _urls.URL_BASE_PARAMETER,
                        _urls.SERVICE_PRE_FIX_PARARMETER,
                        string.Empty,
                        _urls.TYPE_TOKEN_BEARER,
                        tokenId,
                        null);

                        // A Result of another type throws at this cast, and a null Result throws
                        // when Parameters is read; either way control lands in the catch block.
                        var result = (APIResultParameter)parameters.Result;

                        List<ParameterModel> auxiliarParameters = new List<ParameterModel>();
                        auxiliarParameters = result.Parameters;

                        // An existing ParameterViewModel is kept and only its Parameters list is
                        // replaced, so code holding that instance sees the new values.
                        if (mainViewModel.Parameters == null)
                        {
                            mainViewModel.Parameters = new ParameterViewModel();
                        }

                        mainViewModel.Parameters.Parameters = auxiliarParameters;

                        // Runs after the parameters are stored; a non-null result means a
                        // delivered order still needs a rating.
                        var orderToQualify = await GetOrders(tokenId);
                        if (orderToQualify != null)
                        {
                            // The rating view model gets the order's id, and the rating page is
                            // pushed modally over the home screen.
                            mainViewModel.QualifyService = new QualifyServiceViewModel(orderToQualify.OrderId);
                            await mainViewModel.NavigationHandler.PushModalAsync(new Views.QualifyServicePage(), true);
                        }
                    }
                    else
                    {
                        // Shows the connection check's own message. No parameters or orders are
                        // loaded, and the method still returns true.
                        await MessagesHelper.ShowMessage(hasConnection.Message, "Alerta", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and shows a generic alert. The indicator is hidden here
                // because the return skips the final hide below.
                await Log.TraceLogError("Error en HomeViewModel/InitializateViewModel", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                MessagesHelper.LoadActivityIndicator(false);
                return false;
            }
            MessagesHelper.LoadActivityIndicator(false);

            return true;
        }
        #endregion
    }
}
