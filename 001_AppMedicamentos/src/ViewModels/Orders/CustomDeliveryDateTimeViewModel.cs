/*
 * Loads the delivery time slots for a city, an EPS and a day limit, and lets the user continue to
 * order confirmation once a slot is picked. InitializeViewModel reads two configuration values
 * from the shared parameters, gets a token, requests the slots and stores them in SchedulerList.
 * The next command checks TimeSelected and opens the confirmation flow.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Views.Orders;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using AppMedicamentos.APIModels;
using Newtonsoft.Json;
using AppMedicamentos.Soporte.Framework.Constants;

namespace AppMedicamentos.ViewModels.Orders
{
    public class CustomDeliveryDateTimeViewModel : BaseViewModel
    {
        private List<string> dates;
        private List<string> times;
        private ZoneModel dateSelected;
        private ZoneModel timeSelected;
        /// <summary>
        /// The three constructor values are used only to fill the placeholders of the time-zone
        /// service address.
        /// </summary>
        private string idCity;
        private string idEps;
        private string maxDay;
        private List<ZoneModel> schedulerList;

        private MainViewModel mainViewModel;
        private readonly IApiContentManagerService contentService;
        private readonly ApiService apiService;

        public ZoneModel DateSelected
        {
            get => dateSelected;
            set
            {
                SetProperty(ref dateSelected, value);
            }
        }
        public List<string> Dates
        {
            get => dates;
            set => SetProperty(ref dates, value);
        }
        public List<string> Times
        {
            get => times;
            set => SetProperty(ref times, value);
        }
        public ZoneModel TimeSelected
        {
            get => timeSelected;
            set
            {
                timeSelected = value;
            }
        }
        public List<ZoneModel> SchedulerList
        {
            get => schedulerList;
            set => SetProperty(ref schedulerList, value);
        }

        public ICommand NextCommand => new Command(NextPage);

        /// <summary>
        /// Only stores the arguments and creates the services; no request is made until
        /// InitializeViewModel runs.
        /// </summary>
        public CustomDeliveryDateTimeViewModel(string _idCity, string _idEps, string _maxDay)
        {
            mainViewModel = MainViewModel.GetInstance();
            contentService = new ApiContentManagerService();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Services.Log(apiService, _urls);

            idCity = _idCity;
            idEps = _idEps;
            maxDay = _maxDay;
        }

        public async Task InitializeViewModel()
        {
            try
            {
                var timeZonesList = new List<ZoneModel>();

                // The first key gives the base address used to obtain the token. The second gives
                // a service template, which is formatted with idCity, idEps and maxDay as
                // arguments 0, 1 and 2.
                var parameterValue = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.GetBaseUrlServiceGetTimeZoneByCity);

                var token = await apiService.GetToken(parameterValue);

                parameterValue = await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ServicesGetTimeZoneByCity);

                parameterValue = string.Format(parameterValue, idCity, idEps, maxDay);

                var response = await apiService.GetWithParameters<APIResultTimeZone>(parameterValue, token);

                // On failure the page is popped, yet SchedulerList is still assigned the empty
                // list created above; it receives the zones only on success.
                if (!response.IsSuccess)
                {
                    await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error");

                    await mainViewModel.NavigationHandler.PopAsync();
                }
                else
                {
                    var result = response.Result as APIResultTimeZone;
                    timeZonesList = result.Zones;
                }

                SchedulerList = timeZonesList;
            }
            catch (Exception ex)
            {
                // An exception is logged, reported with a generic message, and the current page is
                // popped.
                var result = await Log.TraceLogError("Error CustomDeliveryDateTimeViewModel/InitializeViewModel Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error");

                await mainViewModel.NavigationHandler.PopAsync();
            }
        }

        /// <summary>
        /// Requires a selected time slot. The confirmation view model is stored on MainViewModel
        /// before its page is pushed, and its initialization runs after the push completes.
        /// </summary>
        private async void NextPage(object obj)
        {
            try
            {
                if (TimeSelected == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "El campo " + "Franja horaria" + " es requerido.", "Aceptar");
                    return;
                }

                mainViewModel.OrderConfirm = new OrderConfirmViewModel(true);
                await mainViewModel.NavigationHandler.PushAsync(new OrderConfirmPage());
                await mainViewModel.OrderConfirm.InitializeViewModel();
            }
            catch (Exception ex)
            {
                // An exception is logged and reported, and the current page is popped.
                var result = await Log.TraceLogError("Error OrderWhenReceiveViewModel/NetxPage Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync();
            }
        }
    }
}
