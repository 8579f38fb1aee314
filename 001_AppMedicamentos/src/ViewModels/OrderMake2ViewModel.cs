/*
 * Drives the delivery-address step of an order. It decides whose identification to use, loads that
 * person's address history for the city chosen earlier in MainViewModel.OrderMake, and shows the
 * history as a bindable list. When there is no history, it opens the address manager instead.
 * Continuing checks the selected address against a coverage service for the city's DaneCode, then
 * branches to the electronic formula preview or to the photo page, depending on the selected EPS.
 * The handlers show the shared activity indicator while they work and turn exceptions into a
 * logged error plus an alert.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Views.Orders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderMake2ViewModel : BaseViewModel
    {
        #region Properties

        private readonly ApiService apiService;
        private readonly IApiContentManagerService contentService;
        private readonly MainViewModel mainViewModel;
        /// <summary>
        /// Identification and its type are fixed once, at construction, from either the third-party
        /// fields or the user's own fields. They become the first two values of the address-history
        /// query.
        /// </summary>
        public readonly string identification;
        public readonly string identificacionType;

        /// <summary>
        /// Each read of these command properties builds a new Command over the same handler, so a
        /// binding gets a fresh instance rather than a cached one.
        /// </summary>
        public ICommand RefreshAddressCommand
        {
            get { return new Command(RefreshAddress); }
        }

        public ICommand AddressCreateCommand
        {
            get { return new Command(AddressCreate); }
        }

        public ICommand ContinuePageCommand
        {
            get { return new Command(ContinuePage); }
        }

        /// <summary>
        /// Bound list shown in the view; replacing it goes through SetProperty, so the view is
        /// notified.
        /// </summary>
        private ObservableCollection<AddressItemViewModel> addressList;
        public ObservableCollection<AddressItemViewModel> AddressList
        {
            get { return addressList; }
            set
            {
                SetProperty(ref addressList, value);
            }
        }

        /// <summary>
        /// Plain copy of the addresses as returned by the history query. Its setter raises no
        /// notification, and RefreshAddress rebuilds AddressList from it.
        /// </summary>
        private List<AddressItemViewModel> addressList2;
        public List<AddressItemViewModel> AddressList2
        {
            get { return addressList2; }
            set
            {
                addressList2 = value;
            }
        }

        /// <summary>
        /// Defaults to the first history entry on load. It stays null when no history was found,
        /// which ContinuePage answers with a request to add a new location.
        /// </summary>
        public AddressItemViewModel SelectedAddress { get; set; }

        private string messageTitle;
        public string MessageTitle
        {
            get { return messageTitle; }
            set
            {
                SetProperty(ref messageTitle, value);
            }
        }
        #endregion

        public OrderMake2ViewModel()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);

            contentService = new ApiContentManagerService();

            mainViewModel = MainViewModel.GetInstance();

            UserModel user = mainViewModel.UserInfo;
            // When the order is made for a third party, that person's identification replaces the
            // logged-in user's in every later query.
            if (user.IsThirdPeople)
            {
                identificacionType = user.ThirdPeopleIdentificationType;
                identification = user.ThirdPeopleIdentification;
            }
            else
            {
                identification = user.Identification;
                identificacionType = user.IdentificationType;
            }
        }

        public async Task InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                if (mainViewModel.UserInfo.IsThirdPeople)
                {
                    MessageTitle = "¿A dónde quieres que sea enviado el pedido de esa persona?";
                }
                else
                {
                    MessageTitle = "¿A dónde quieres que sea enviado el pedido?";
                }
                //Api

                #region Get From
                string Token = await apiService.Get_Token(_urls.URL_BASE_ADDRESSHISTORY, _urls.CONTROLLER_LOGIN_SCHEDULER, _urls.USER_NAME, _urls.PASSWORD);
                // A bearer token for the address-history service is fetched first. The query then
                // receives the type, the identification, an empty value, the literal "1" and the
                // id of the city selected on the previous step. A null OrderMake or SelectedCity
                // throws here and lands in the catch.
                APIResponse addressHistory = await apiService.GetWithParameters<APIResultAddress>(_urls.URL_BASE_ADDRESSHISTORY, _urls.SERVICE_PRE_FIX_ADDRESSHISTORY, _urls.CONTROLLER_ADDRESSHISTORY, _urls.TYPE_TOKEN_BEARER, Token,
                    String.Format(_urls.PARAMETERS_ADDRESSHISTORY_WITH_CITY, this.identificacionType,
                   this.identification, string.Empty, "1", mainViewModel.OrderMake.SelectedCity.Id));
                // On failure the indicator is hidden and the page is popped, sending the user back
                // a step. The hide at the end of the method still runs afterwards.
                if (!addressHistory.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                    await mainViewModel.NavigationHandler.PopAsync(true);
                }
                else
                {
                    // The "as" cast yields null if Result is not an APIResultAddress, and reading
                    // Address then throws into the catch.
                    APIResultAddress result = addressHistory.Result as APIResultAddress;
                    if (result.Address != null && result.Address.Any())
                    {
                        result.Address = result.Address;
                        result.Address.FirstOrDefault(fd => fd.Selected = true);

                        // The raw list is kept for RefreshAddress, the first entry becomes the
                        // default selection, and an ObservableCollection built from the same
                        // entries drives the view.
                        AddressList2 = result.Address;
                        SelectedAddress = result.Address.FirstOrDefault();

                        AddressList = new ObservableCollection<AddressItemViewModel>(result.Address);
                    }
                    else
                    {
                        // With no saved addresses, the user goes straight to creating one.
                        // AddressCreate is async void, so it is not awaited and this method
                        // carries on to hide the indicator.
                        AddressCreate(null);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMake2ViewModel/LoadPage Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde"
                    , "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Resets the visible list to the addresses loaded at initialization, without querying the
        /// service again. If AddressList2 is still null, the ObservableCollection constructor
        /// throws ArgumentNullException, which the catch reports.
        /// </summary>
        public async void RefreshAddress(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                AddressList = new ObservableCollection<AddressItemViewModel>(AddressList2);
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMake2ViewModel/ContinuePage Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        private async void ContinuePage(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // Nothing is selected only when the history was empty, so the user is told to add
                // a location. The finally block still hides the indicator after this return.
                if (SelectedAddress == null)
                {
                    await MessagesHelper.ShowMessage("Debes agregar nueva ubicación"
                    , "Alerta", "Aceptar");
                    return;
                }

                // Coverage is checked with the city's DaneCode and the free-text address of the
                // selection; only a covered address lets the order go on.
                if (await this.ValidCoverageAddress(this.mainViewModel.OrderMake.SelectedCity.DaneCode, SelectedAddress.Address))
                {

                    // An ApplyElectronicFormula value of "1" leads to the electronic formula
                    // preview, whose InitializeViewModel is awaited here. Null or any other value
                    // leads to the photo page.
                    if (mainViewModel.OrderMake.SelectedEPS.ApplyElectronicFormula != null
                    && mainViewModel.OrderMake.SelectedEPS.ApplyElectronicFormula.Equals("1"))
                    {
                        //vista de previsualizacion 
                        this.mainViewModel.PreviewFormula = new PreviewFormulaViewModel();
                        await this.mainViewModel.PreviewFormula.InitializeViewModel();
                    }
                    else
                    {
                        mainViewModel.OrderTakePhoto = new OrderTakePhotoViewModel();
                        await mainViewModel.NavigationHandler.PushAsync(new OrderTakePhotoPage(), true);
                    }
                }
                else
                {
                    // For an address outside coverage, the alert text comes from the
                    // content-service entry named VALIDACION_COBERTURA.
                    MessageCMSModel messageCMSModel = await this.contentService.GetMessageByName("VALIDACION_COBERTURA");
                    await Application.Current.MainPage.DisplayAlert("Alerta", messageCMSModel.Content, "Aceptar");
                    return;
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMake2ViewModel/ContinuePage Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Creates a new AddressManagerViewModel, stores it on MainViewModel and awaits its
        /// initialization before its page is pushed, so the page's view model is ready when the
        /// page appears.
        /// </summary>
        private async void AddressCreate(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                mainViewModel.AddressManager = new AddressManagerViewModel(null, false);
                await mainViewModel.AddressManager.InitializeViewModel();
                await mainViewModel.NavigationHandler.PushAsync(new AddressManagerPage(), true);
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMake2ViewModel/AddressCreate Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        private async Task<bool> ValidCoverageAddress(string _city, string _address)
        {
            // A raw '#' would start a URL fragment and cut the query string, so it is
            // percent-encoded: "Calle 10 # 5-20" becomes "Calle 10 %23 5-20". A null address
            // throws here, before any request is made.
            _address = _address.Replace("#", "%23");
            string Token = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY,
                _urls.CONTROLLER_PATIENT_LOGIN_USERIDENTITY, _urls.USER_NAME, _urls.PASSWORD);

            APIResponse response = await apiService.GetWithParameters<CoverageModel>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY,
                                           _urls.CONTROLLER_VALID_COVERAGE_PATIENT, _urls.TYPE_TOKEN_BEARER, Token,
                                           String.Format(_urls.CONTROLLER_VALID_COVERAGE_PARAMETERS_PATIENT, _city, _address));

            // A failed or non-CoverageModel response leaves Coverage null, so reading Code throws.
            // The caller's catch then shows the generic error instead of the coverage alert.
            CoverageModel Coverage = response.Result as CoverageModel;

            // Coverage is signalled by the body's Code string, which must equal "200" exactly; any
            // other code means the address is not covered.
            return (Coverage.Code.Equals("200"));
        }
    }
}
