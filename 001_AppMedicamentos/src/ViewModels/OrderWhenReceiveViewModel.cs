/*
 * Loads the delivery time slots for the city and EPS chosen earlier in the order flow and lets the
 * user pick one, open a custom delivery date screen or continue to order confirmation.
 * InitializeViewModel must be awaited before the page is used: OrderTakePhotoViewModel checks
 * SchedulerList after it, and OpenCustomDelivery relies on both SchedulerList and the city and EPS
 * ids it stores. State is shared through the MainViewModel singleton captured in the constructor.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderWhenReceiveViewModel : BaseViewModel
    {
        #region Attributes
        private List<ZoneModel> _schedulerList;
        private readonly ApiService apiService;
        private MainViewModel mainViewModel;
        private ZoneModel _schedulerSelected;
        private string idCity;
        private string idEps;
        #endregion

        #region Properties
        public List<ZoneModel> SchedulerList { get => _schedulerList; set => SetProperty(ref _schedulerList, value); }
 
        /// <summary>
        /// Plain setter without change notification; NetxPage only checks that a slot has been set.
        /// </summary>
        public ZoneModel SchedulerSelected 
        { 
            get => _schedulerSelected; 
            set => _schedulerSelected = value; 
        }
        #endregion

        #region Commands
        public ICommand NetxPageCommand { get => new Command(NetxPage); }
        public ICommand CheckedChangedCommand
        {
            get => new Command(CheckedChanged);
        }

        public ICommand OpenCustomDeliveryCommand { get => new Command(OpenCustomDelivery); }
        #endregion
        #region Contructors
        public OrderWhenReceiveViewModel()
        {
            apiService = new ApiService();
            _urls = new AppMedicamentos.Soporte.Framework.Constants.UrlMedicamentos();
            Log = new AppMedicamentos.Services.Log(apiService, _urls);
            mainViewModel = MainViewModel.GetInstance();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Reads the city and EPS ids from MainViewModel.OrderMake, gets a bearer token with the
        /// configured credentials and queries the delivery-time endpoint with both ids formatted
        /// into the parameter string. On a failed response SchedulerList is set to an empty list,
        /// so callers see no slots.
        /// </summary>
        public async Task InitializeViewModel()
        {
            idCity = mainViewModel.OrderMake.SelectedCity.Id;
            idEps = mainViewModel.OrderMake.SelectedEPS.IdEps;

            var timeZonesList = new List<ZoneModel>();
            var token = await apiService.Get_Token(_urls.URL_BASE_ORDER, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
            var response = await apiService.GetWithParameters<APIResultTimeZone>(
                                        _urls.URL_BASE_ORDER,
                                        _urls.SERVICE_PRE_FIX_ORDER,
                                        _urls.CONTROLLER_DELIVERYTIMEORDER,
                                        _urls.TYPE_TOKEN_BEARER,
                                        token,
                                        string.Format(_urls.PARAMETERS_DEVLIVERYTIMEORDER,idCity,idEps)
                                        );
            if (response.IsSuccess)
            {
                var result = response.Result as APIResultTimeZone;
                timeZonesList = result.Zones;
            }
            SchedulerList = timeZonesList;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Takes the greatest DateZoneString across the slots, by string comparison, as the
        /// starting date for the custom delivery view model. It initializes that view model and
        /// only then pushes its page.
        /// </summary>
        private async void OpenCustomDelivery(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            String DeliveryDate = SchedulerList.Max(m => m.DateZoneString);
            mainViewModel.CustomDeliveryDateTime = new Orders.CustomDeliveryDateTimeViewModel(idCity,idEps,DeliveryDate);
            await mainViewModel.CustomDeliveryDateTime.InitializeViewModel();
            await mainViewModel.NavigationHandler.PushAsync(new Views.Orders.CustomDeliveryDateTimePage(), true);
            MessagesHelper.LoadActivityIndicator(false);
        }

        private void CheckedChanged(object obj)
        {
        }

        /// <summary>
        /// With a selected slot, stores a new OrderConfirmViewModel on MainViewModel, pushes the
        /// confirmation page and then initializes the view model, so the page is shown before its
        /// data loads. Without a selection it alerts that the time slot field is required. Errors
        /// are logged and reported, and the current page is popped.
        /// </summary>
        private async void NetxPage(object obj)
        {
            try
            {
                if (SchedulerSelected != null)
                {
                    mainViewModel.OrderConfirm = new OrderConfirmViewModel();
                    await mainViewModel.NavigationHandler.PushAsync(new Views.Orders.OrderConfirmPage(), true);

                    await mainViewModel.OrderConfirm.InitializeViewModel();
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Alerta", string.Format("El campo {0} es requerido.", "Franja horaria"), "Aceptar");
            }
            catch (Exception ex)
            {
                await this.Log.TraceLogError("Error OrderWhenReceiveViewModel/NetxPage Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
            }
        }
        #endregion
    }
}
