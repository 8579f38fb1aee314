/*
 * Loads the offices that can issue a turn and exposes them as item view models for binding. The
 * constructor starts LoadOffices at once. LoadOffices checks connectivity and gets a bearer token.
 * GetOffices then reads the city and EPS chosen on the first step from MainViewModel, adds the
 * device position when it is available, and calls the offices service. CastToOfficeModel turns
 * that result into OfficeList, and IsWorking stays true while the load runs. Each failure
 * LoadOffices checks for shows an alert and navigates back.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Turns;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Turns;

using Plugin.Geolocator.Abstractions;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;

namespace AppMedicamentos.ViewModels
{
    public class TurnCreate2ViewModel : BaseViewModel
    {
        #region Services
        private readonly ApiService apiService;
        #endregion

        #region Attributes
        private ObservableCollection<OfficeItemTurnViewModel> _officeList;
        private bool isWorking;
        /// <summary>
        /// Used only to fetch the configurable text of the alert shown when no offices come back.
        /// </summary>
        private readonly IApiContentManagerService contentService;
        #endregion

        #region Properties
        /// <summary>
        /// Replaced as a whole collection by LoadOffices, so the binding sees one property change
        /// per load rather than one change per item.
        /// </summary>
        public ObservableCollection<OfficeItemTurnViewModel> OfficeList
        {
            get { return _officeList; }
            set { SetProperty(ref _officeList, value); }
        }

        /// <summary>
        /// Set to true at the start of LoadOffices and back to false on every exit path, including
        /// each early return.
        /// </summary>
        public bool IsWorking
        {
            get { return isWorking; }
            set { SetProperty(ref isWorking, value); }
        }

        #endregion

        #region Commands
        /// <summary>
        /// A new Command is built on each read. Executing it runs the whole LoadOffices sequence
        /// again, including the connectivity check and token request.
        /// </summary>
        public ICommand GetOfficesCommand => new Command(LoadOffices);
        #endregion

        #region constructor
        /// <summary>
        /// The urls and Log must be assigned before LoadOffices runs, because it and its helpers
        /// read them. LoadOffices is async void, so the constructor returns before the offices
        /// arrive.
        /// </summary>
        public TurnCreate2ViewModel()
        {
            contentService = new ApiContentManagerService();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Services.Log(apiService, _urls);
            LoadOffices();
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Runs the steps in order: connectivity, token, offices and mapping. An exception thrown
        /// by any step, including the InvalidOperationException from GetOffices, is logged, alerted
        /// and followed by a single pop.
        /// </summary>
        private async void LoadOffices()
        {
            IsWorking = true;
            try
            {
                bool hasInternet = await ValidConexionInternet();
                if (!hasInternet)
                {
                    // ValidConexionInternet has already shown its alert and popped one page; this
                    // then goes back to the root.
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    IsWorking = false;
                    return;
                }
               
                // Each load asks for a fresh token. An empty or null token is treated as an error
                // and ends the load at the root page.
                string tokenId = await apiService.Get_Token(_urls.URL_BASE_TURN, _urls.LOGIN_TURN, _urls.USER_NAME, _urls.PASSWORD);
                if (string.IsNullOrEmpty(tokenId))
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    IsWorking = false;
                    return;
                }
                List<OfficesTurnModel> officeList = await GetOffices(tokenId);

                // An empty list shows a message whose text is fetched by name from the content
                // service, then pops one page instead of returning to the root.
                if (!officeList.Any())
                {
                    MessageCMSModel message = await contentService.GetMessageByName("TURNO_NO_OFICINAS");
                    await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    IsWorking = false;
                    return;
                }

                // Offices with no services are dropped during the mapping, so OfficeList can end
                // up empty here without any alert.
                OfficeList = CastToOfficeModel(officeList);
                
            }
            catch(Exception ex)
            {
                await Log.TraceLogError("Error en TurnCreate2ViewModel/LoadOffices", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
            }
            IsWorking = false;
        } // End Method LoadOffices

        /// <summary>
        /// Maps each office to one item and fills the item from only the first service of that
        /// office.
        /// </summary>
        private ObservableCollection<OfficeItemTurnViewModel>  CastToOfficeModel(List<OfficesTurnModel> officesList) 
        {
            List<OfficeItemTurnViewModel> data = new List<OfficeItemTurnViewModel>();
            // Filtering on Service.Any() keeps the FirstOrDefault calls below from returning null.
            foreach (OfficesTurnModel office in officesList.Where(w => w.Service.Any()))
            {
                // EntityId is fixed at 34, the same value GetOffices passes as the first query
                // argument.
                OfficeItemTurnViewModel itemView = new OfficeItemTurnViewModel
                {
                    City = office.City.Name,
                    Distance = office.GeographicCoordinate.DistanceKm,
                    OfficeName = office.Name,
                    TurnsToWait = office.Service.FirstOrDefault().TurnsPending,
                    TimeToWait = office.Service.FirstOrDefault().TimeAvgToWait,
                    Address = office.Address,
                    PhoneOffice = office.Phone,
                    SchedulerAttention = office.CustomerServiceSchedule,
                    EntityId = 34,
                    EntityName = "Vallano",
                    OfficeId = office.Id,
                    ServiceId = office.Service.FirstOrDefault().Id
                };
                data.Add(itemView);
            }
            return new ObservableCollection<OfficeItemTurnViewModel>(data);
        } // End CastToOfficeModel

        /// <summary>
        /// Builds the query from the previous step's selections and the device location, then
        /// returns the offices from a successful response. A failed response throws instead of
        /// returning an empty list.
        /// </summary>
        private async Task<List<OfficesTurnModel>> GetOffices(string tokenId)
        {
            List<OfficesTurnModel> officesList = new List<OfficesTurnModel>();
            bool hasGPS = false;
            // The coordinates stay "0" with hasGPS false when no position is available, so the
            // request still goes out without a location.
            var latitude = "0";
            var longitude = "0";

            // A null position only triggers a recommendation alert; the lookup continues without
            // GPS.
            Position position = await GPSLocationHelper.GetCurrentLocation();
            if (position == null)
                await Application.Current.MainPage.DisplayAlert("Alerta", "Es recomendable que permita acceder al GPS, adicionalmente tenerlo activo y vuelva a realizar la solcitud", "Aceptar");
            else
            {
                hasGPS = true;
                // ToString follows the current culture, so a value formatted as "4,61" becomes
                // "4.61" and the query always gets a dot decimal separator.
                latitude = position.Latitude.ToString().Replace(',','.');
                longitude = position.Longitude.ToString().Replace(',', '.');
            }
            // Reads the first-step view model held by MainViewModel. SelectedEPS and SelectedCity
            // must be set there, which NextStep on that step checks before this view model is
            // built.
            TurnCreateViewModel creacionTurnoViewModel = MainViewModel.GetInstance().TurnCreate;
            // The placeholders are filled in this order: 34, EPS id, city id, hasGPS (as True or
            // False), latitude, longitude.
            string parameters = string.Format(_urls.PARAMETERS_TURN_GET_OFFICES, 34, creacionTurnoViewModel.SelectedEPS.IdEps,
                creacionTurnoViewModel.SelectedCity.Id, hasGPS, latitude, longitude);

            APIResponse response = await apiService.GetWithParameters<APIResultTurnOffices>(_urls.URL_BASE_TURN,  _urls.SERVICE_PRE_FIX_TURN, 
                _urls.CONTROLLER_TURN_GET_OFFICES, _urls.TYPE_TOKEN_BEARER, tokenId, parameters);

            if (response.IsSuccess)
            {
                APIResultTurnOffices callListResult = response.Result as APIResultTurnOffices;
                officesList = callListResult.Offices;
            }
            else
            {
                throw new InvalidOperationException($"Service Failed: {response.Message}");
            }

            return officesList;

        } // End Method GetOffices


        /// <summary>
        /// On a failed check this shows the service message and pops one page itself before
        /// returning false.
        /// </summary>
        private async Task<bool> ValidConexionInternet()
        {
            bool result = true;
            APIResponse response = await apiService.CheckConnection();

            if (!response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", response.Message, "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                result = false;
            }
            return result;
        } // End Método ValidConexionInternet
        #endregion
    }
}
