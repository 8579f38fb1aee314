/*
 * Drives the first step of turn creation, where the user picks a department, then a city in it,
 * then an EPS offered in that city, each list loaded from a web service. The constructor starts
 * LoadItems, which checks connectivity, gets a token and fills StateList. Setting SelectedState
 * starts LoadCities and empties EPSList, and setting SelectedCity starts LoadEPS, so each choice
 * feeds the next list. NextStep checks that all three are chosen, then builds the second-step view
 * model, which reads SelectedCity and SelectedEPS back through MainViewModel, and pushes its page.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Turns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AppMedicamentos.Helpers;

namespace AppMedicamentos.ViewModels
{
    public class TurnCreateViewModel : BaseViewModel
    {
        #region Services
        private readonly ApiService apiService;
        #endregion

        #region Attributes
        /// <summary>
        /// Holds the token from LoadItems. LoadCities and LoadEPS do not use it; each one requests
        /// its own token.
        /// </summary>
        private string TokenId;
        private List<Departamento> _stateList;
        private Departamento _selectedState;
        private List<Ciudades> _cityList;
        private Ciudades _selectedCity;
        private List<Eps> _ePSList;
        private Eps _selectedEps;     
        #endregion

        #region Properties
        public List<Departamento> StateList
        {
            get { return _stateList; }
            set { SetProperty(ref _stateList, value); }
        }

        public List<Ciudades> CityList
        {
            get { return _cityList; }
            set { SetProperty(ref _cityList, value); }
        }

        public List<Eps> EPSList
        {
            get { return _ePSList; }
            set { SetProperty(ref _ePSList, value); }
        }

        /// <summary>
        /// A new, non-null department starts a city load and empties the EPS list before the value
        /// is stored. Choosing the same instance again, or null, only stores the value.
        /// </summary>
        public Departamento SelectedState
        {
            get { return _selectedState; }
            set
            {
                if (!ReferenceEquals(value, _selectedState) && value != null)
                {
                    // LoadCities is async void: it runs up to its first await and then returns, so
                    // the value is stored before the cities arrive.
                    LoadCities(value);
                    EPSList = new List<Eps>();
                }
                SetProperty(ref _selectedState, value);
            }
        }

        /// <summary>
        /// A new, non-null city starts loading the EPS list for that city. The same instance or
        /// null is stored without any reload.
        /// </summary>
        public Ciudades SelectedCity
        {
            get { return _selectedCity; }
            set
            {
                if (!ReferenceEquals(value, _selectedCity) && value != null)
                {
                    LoadEPS(value);            
                }
                SetProperty(ref _selectedCity, value);
            }
        }

        public Eps SelectedEPS
        {
            get { return _selectedEps; }
            set
            {
                SetProperty(ref _selectedEps, value); 
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// A new Command is created on each read. It passes its parameter to NextStep, which
        /// ignores it.
        /// </summary>
        public ICommand NextCommand => new Command(NextStep);
        #endregion

        #region constructor
        /// <summary>
        /// The urls and Log must be set before LoadItems, which uses both. The department list
        /// arrives after the constructor returns.
        /// </summary>
        public TurnCreateViewModel()
        {
            
            apiService = new ApiService();
            _urls = new UrlMedicamentos();          
            Log = new Services.Log(apiService, _urls);

            LoadItems();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Shows the activity indicator, checks the required fields, then stores a new
        /// TurnCreate2ViewModel in MainViewModel before pushing its page. That view model starts
        /// loading offices as soon as it is built.
        /// </summary>
        private async void NextStep(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                string validation = ValidatioFields();
                // A non-empty string means at least one field is missing. The indicator is
                // switched off here because this return skips the final call.
                if(!string.IsNullOrEmpty(validation)) 
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", validation, "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                ValidacionDerechos();

                MainViewModel.GetInstance().TurnCreate2 = new TurnCreate2ViewModel();
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new TurnCreate2Page(), true);
            }
            catch(Exception ex)
            {
                await Log.TraceLogError("Error en TurnCreateViewModel/NextStep", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
            }
            MessagesHelper.LoadActivityIndicator(false);
        } // End Method NextStep

        private void ValidacionDerechos()
        {
        } // End Method ValidacionDerechos

        /// <summary>
        /// Collects one message for each missing selection and joins them with newlines. For
        /// example, a missing department and a missing EPS give two lines, and all three set give
        /// an empty string.
        /// </summary>
        private string ValidatioFields()
        {
            List<string> messages = new List<string>();
            if (SelectedState == null)
            {
                messages.Add($"El campo {"Departamento"} es requerido.");
            }
            if (SelectedCity == null)
            {
                messages.Add($"El campo {"Ciudad"} es requerido.");
            }
            if (SelectedEPS == null)
            {
                messages.Add($"El campo {"EPS"} es requerido.");
            }
             
            return string.Join(Environment.NewLine, messages);
        } // End Method ValidatioFields

        /// <summary>
        /// Checks connectivity, gets the localization token, and fills StateList. Each early return
        /// switches the indicator off itself.
        /// </summary>
        private async void LoadItems()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                bool hasInternet = await ValidConexionInternet();
                if (!hasInternet)
                {
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                TokenId = await apiService.Get_Token(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);
                if (string.IsNullOrEmpty(TokenId))
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                List<Departamento> states = await GetStates(TokenId);

                // With no departments, only an alert is shown: StateList keeps its previous value
                // and no navigation happens.
                if (!states.Any())
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "No hay registros que cumplan los criterios de búsqueda", "Aceptar");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }
                StateList = states;
            }
            catch(Exception ex)
            {
                await Log.TraceLogError("Error en TurnCreateViewModel/LoadItems", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
            }
            MessagesHelper.LoadActivityIndicator(false);
        } // End Method LoadItems

        /// <summary>
        /// Requests the departments for the turn consult type. An unsuccessful response or a null
        /// States list yields an empty list instead of an exception.
        /// </summary>
        private async Task<List<Departamento>> GetStates(string tokenId)
        {
            List<Departamento> states = new List<Departamento>();   

            APIResponse response = await apiService.GetWithParameters<APIResultStates>(_urls.UrlBaseLocalization, _urls.ServicePreFixLocation, _urls.ControllerLocationStates, _urls.TYPE_TOKEN_BEARER, tokenId,
                string.Format(_urls.ParametersLocationStates, (int)EnumTypeConsult.Turn));

            if (response.IsSuccess)
            {
                APIResultStates callListResult = response.Result as APIResultStates;
                states = callListResult.States ?? states;
            }

            return states;
        } // End Method GetStates

        private async Task<bool> ValidConexionInternet()
        {
            bool result = true;
            APIResponse response = await apiService.CheckConnection();

            // On failure this shows the service message and pops one page itself. LoadItems then
            // also goes back to the root.
            if (!response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", response.Message, "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                result = false;
            }
            return result;
        } // End Método ValidConexionInternet

        /// <summary>
        /// Gets a fresh token, loads the cities of the chosen department, and sets CityList only
        /// when the result has at least one city. A missing token or a failed response alerts and
        /// goes back to the root.
        /// </summary>
        private async void LoadCities(Departamento value)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                List<Ciudades> citiesAux = new List<Ciudades>();
                string  tokenId = await apiService.Get_Token(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);

                if (!string.IsNullOrEmpty(tokenId))
                {
                    APIResponse response = await apiService.GetWithParameters<APIResultCities>(_urls.UrlBaseLocalization, _urls.ServicePreFixLocation, _urls.ControllerLocationCitiesStates, _urls.TYPE_TOKEN_BEARER, tokenId, 
                        string.Format(_urls.ParametersLocationCitiesStates, (int)EnumTypeConsult.Turn, value.Id));
                    if (response.IsSuccess)
                    {
                        APIResultCities callListResult = response.Result as APIResultCities;
                        citiesAux = callListResult.Cities;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Token no disponible", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                }

                // This check also runs after the token or response error branches, where citiesAux
                // is still the empty starting list.
                if (citiesAux.Any())
                {
                    CityList = citiesAux;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "No hay registros que cumplan los criterios de búsqueda", "Aceptar");
                }  
            }
            catch(Exception ex)
            {
                await Log.TraceLogError("Error en TurnCreateViewModel/LoadCities", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
            }
            MessagesHelper.LoadActivityIndicator(false);
        } // End Method LoadCities

        /// <summary>
        /// Works like LoadCities, but uses the EPS service's own base URL and login controller, and
        /// queries the EPS list for the chosen city id.
        /// </summary>
        private async void LoadEPS(Ciudades value)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                List<Eps> epsAuxList = new List<Eps>();

                string tokenId = await apiService.Get_Token(_urls.UrlBaseEps, _urls.CONTROLLER_LOGIN_EPS, _urls.USER_NAME, _urls.PASSWORD);

                if (!string.IsNullOrEmpty(tokenId))
                {

                    APIResponse response = await apiService.GetWithParameters<APIResultEps>(_urls.UrlBaseEps, _urls.ServicePreFixEps, _urls.ControllerLocationEpsCity, _urls.TYPE_TOKEN_BEARER, tokenId,
                        string.Format(_urls.ParametersLocationEpsCity, (int)EnumTypeConsult.Turn, value.Id));

                    if (response.IsSuccess)
                    {
                        APIResultEps callListResult = response.Result as APIResultEps;
                        epsAuxList = callListResult.Eps;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Token no disponible", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                }

                // EPSList is replaced only when at least one EPS came back; otherwise a no-records
                // alert is shown.
                if (epsAuxList.Any())
                {
                    EPSList = epsAuxList;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "No hay registros que cumplan los criterios de búsqueda", "Aceptar");
                }  
            }
            catch(Exception ex)
            {
                await Log.TraceLogError("Error en TurnCreateViewModel/LoadEPS", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
            }
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion
    }


}
