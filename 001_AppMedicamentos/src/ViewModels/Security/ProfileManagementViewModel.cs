/*
 * Holds the signed-in user's profile for display and loads that user's saved addresses.
 * InitializeViewModel copies fields from MainViewModel.UserInfo into bindable properties, gets a
 * token and queries the address history service. The result fills AddressList with
 * AddressItemViewModel rows, and those rows remove themselves from this same list after a
 * successful delete. NewAddress opens the address manager page through the shared MainViewModel.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Views.Orders;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Security
{
    /// <summary>
    /// Representa la lógica de presentación para el detalle del perfil del usuario
    /// </summary>
    public class ProfileManagementViewModel : BaseViewModel
    {
        #region Attributes

        private readonly Services.ApiService apiService;
        private readonly IApiContentManagerService contentService;
        /// <summary>
        /// Singleton that supplies UserInfo, the navigation handler and the AddressManager slot
        /// that NewAddress fills.
        /// </summary>
        private MainViewModel mainViewModel;

        private string givename;
        private string surname;
        private string identificationType;
        private string identification;
        private string state;
        private string city;
        private string eps;
        private string email;
        private string phoneNumber;
        private ObservableCollection<AddressItemViewModel> addressList;

        #endregion Attributes

        #region Properties

        public string Givename
        {
            get { return givename; }
            set { SetProperty(ref this.givename, value); }
        }

        public string Surname
        {
            get { return surname; }
            set { SetProperty(ref this.surname, value); }
        }

        public string IdentificationType
        {
            get { return identificationType; }
            set { SetProperty(ref this.identificationType, value); }
        }

        public string Identification
        {
            get { return identification; }
            set { SetProperty(ref this.identification, value); }
        }

        public string State
        {
            get { return state; }
            set { SetProperty(ref this.state, value); }
        }

        public string City
        {
            get { return city; }
            set { SetProperty(ref this.city, value); }
        }

        public string Eps
        {
            get { return eps; }
            set { SetProperty(ref this.eps, value); }
        }

        public string Email
        {
            get { return email; }
            set { SetProperty(ref this.email, value); }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { SetProperty(ref this.phoneNumber, value); }
        }

        /// <summary>
        /// InitializeViewModel replaces the whole collection, which raises change notification.
        /// AddressItemViewModel.Delete instead removes single items, and the ObservableCollection
        /// reports each removal to the view.
        /// </summary>
        public ObservableCollection<AddressItemViewModel> AddressList
        {
            get { return addressList; }
            set { SetProperty(ref this.addressList, value); }
        }

        public ICommand NewAddressCommand
        {
            get
            {
                return new Command(NewAddress);
            }
        }

        #endregion Properties

        #region Constructors

        public ProfileManagementViewModel()
        {
            apiService = new Services.ApiService();
            _urls = new UrlMedicamentos();

            Log = new Services.Log(apiService, _urls);
            mainViewModel = MainViewModel.GetInstance();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns false when the address call is unsuccessful or any exception is thrown, and true
        /// otherwise. The profile fields are assigned before the call, so they still appear when
        /// loading addresses fails.
        /// </summary>
        public async Task<bool> InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);
            bool result = true;

            try
            {
                var userprofile = mainViewModel.UserInfo;
                Givename = userprofile.GivenName;
                Surname = userprofile.SurnNames;
                IdentificationType = userprofile.IdentificationType;
                Identification = userprofile.Identification;
                // Department, city and EPS are not taken from the user info; they get fixed
                // placeholder texts.
                State = "Departamento pendiente";
                City = "Ciudad pendiente";
                Eps = "Eps pendiente";
                Email = userprofile.Email;
                PhoneNumber = userprofile.Cellphone;

                // The token and address history calls use the base URL, controller names and
                // credentials held in _urls. The parameter template receives, in order, the
                // identification type, the identification number, an empty string and "1".
                var token = await apiService.Get_Token(_urls.URL_BASE_ADDRESSHISTORY, _urls.CONTROLLER_LOGIN_SCHEDULER, _urls.USER_NAME, _urls.PASSWORD);
                var response = await apiService.GetWithParameters<APIModels.APIResultAddress>(_urls.URL_BASE_ADDRESSHISTORY, _urls.SERVICE_PRE_FIX_ADDRESSHISTORY, _urls.CONTROLLER_ADDRESSHISTORY, _urls.TYPE_TOKEN_BEARER, token, string.Format(_urls.PARAMETERS_ADDRESSHISTORY, userprofile.IdentificationType, userprofile.Identification, string.Empty, "1"));

                // An unsuccessful response leaves AddressList at its previous value, which is null
                // on the first load.
                if (!response.IsSuccess)
                {
                    result = false;
                    await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                }
                else
                {
                    // If Result is not an APIResultAddress, the cast yields null and the next line
                    // throws, which the catch turns into a false result. A null or empty Address
                    // list gives an empty collection, so AddressList is non-null after any
                    // successful call.
                    var apiResultAddress = response.Result as APIModels.APIResultAddress;

                    if (apiResultAddress.Address != null && apiResultAddress.Address.Any())
                        AddressList = new ObservableCollection<AddressItemViewModel>(apiResultAddress.Address);
                    else AddressList = new ObservableCollection<AddressItemViewModel>();
                }
            }
            catch (Exception ex)
            {
                result = false;
                await Log.TraceLogError("Error ProfileManagementViewModel/InitializeViewModel Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }

            // Runs after success and after failure, so on an unsuccessful response the indicator
            // is switched off twice.
            MessagesHelper.LoadActivityIndicator(false);
            return result;
        }

        private async void NewAddress(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // Follows the same flow as AddressItemViewModel.Edit, except that no address item
                // is passed to the manager. Unlike Edit, a failure here is also shown to the user
                // in an alert.
                mainViewModel.AddressManager = new AddressManagerViewModel(null, true);
                await mainViewModel.AddressManager.InitializeViewModel();
                await mainViewModel.NavigationHandler.PushAsync(new AddressManagerPage(), true);
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error ProfileManagementViewModel/NewAddress Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }

            MessagesHelper.LoadActivityIndicator(false);
        }

        #endregion Methods
    }
}
