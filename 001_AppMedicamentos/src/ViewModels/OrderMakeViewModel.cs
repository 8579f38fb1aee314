/*
 * Runs the first order step, where the user picks a department, then a city, then an EPS.
 * InitializatePage loads the departments and pushes OrderMakePage only once they arrive. Choosing
 * a department loads its cities, and choosing a city loads its EPS list, each with a fresh token
 * from the service it calls. NextStep validates the three selections, then uses the EPS pharmacy
 * flag and a capita parameter to send the user either to drugstore selection or to the address
 * step in OrderMake2ViewModel. That step reads the selected city and EPS back through
 * MainViewModel.OrderMake.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Views.Orders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderMakeViewModel : BaseViewModel
    {
        private readonly ApiService apiService;

        #region Properties

        List<Departamento> _stateList;
        public List<Departamento> StateList
        {
            get { return _stateList; }
            set { SetProperty(ref _stateList, value); }
        }

        Departamento _selectedState;
        public Departamento SelectedState
        {
            get { return _selectedState; }
            set
            {
                // Only a real change to a non-null department starts a city load and clears the
                // EPS list; selecting null just stores it. LoadCities is async void, so it runs
                // without being awaited and takes the department as an argument, not from the
                // field assigned just after.
                if (value != _selectedState && value != null)
                {
                    LoadCities(value);
                    EPSList = new List<Eps>();
                }

                SetProperty(ref _selectedState, value);
            }
        }

        List<Ciudades> _cityList;
        public List<Ciudades> CityList
        {
            get { return _cityList; }
            set { SetProperty(ref _cityList, value); }
        }

        Ciudades _selectedCity;
        public Ciudades SelectedCity
        {
            get { return _selectedCity; }
            set
            {
                // A new non-null city starts an EPS load that replaces EPSList when it succeeds;
                // until then the previous list stays bound.
                if (value != _selectedCity && value != null)
                {
                    LoadEPS(value);
                }

                SetProperty(ref _selectedCity, value);
            }
        }

        List<Eps> _ePSList;
        public List<Eps> EPSList
        {
            get { return _ePSList; }
            set { SetProperty(ref _ePSList, value); }
        }

        Eps _selectedEps;
        public Eps SelectedEPS
        {
            get { return _selectedEps; }
            set { SetProperty(ref _selectedEps, value); }
        }

        /// <summary>
        /// A new Command is built on every read of this property.
        /// </summary>
        public ICommand NextCommand
        {
            get { return new Command(NextStep); }
        }
        #endregion

        public OrderMakeViewModel()
        {
            // Setting the shared title in the constructor means it changes as soon as this view
            // model is created, before any page is pushed.
            MainViewModel.GetInstance().Title = "Realizar Solicitud";
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);
        }

        /// <summary>
        /// Awaited by the caller, this completes once the departments have loaded and the page has
        /// been pushed, or once an error has been shown.
        /// </summary>
        public async Task InitializatePage()
        {
            await GetStates();

        }

        private async Task GetStates()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // Without a connection, the message from CheckConnection is shown and nothing is
                // pushed, so the user stays where they were.
                APIResponse CheckConnectionResponse = await apiService.CheckConnection();
                if (!CheckConnectionResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", CheckConnectionResponse.Message, "Aceptar");
                    return;
                }

                #region Get StateList
                // The token response's Result, turned into text with ToString, is sent as the
                // bearer token in the next request.
                APIResponse TokenResponse = await apiService.GetToken(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);
                if (!TokenResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    return;
                }

                // The int value of EnumTypeConsult.Order fills the parameter format; the city and
                // EPS queries use the same value.
                APIResponse stateResponse = await apiService.GetWithParameters<APIResultStates>(string.Format("{0}", _urls.UrlBaseLocalization), _urls.ServicePreFixLocation, _urls.ControllerLocationStates, _urls.TYPE_TOKEN_BEARER, TokenResponse.Result.ToString(), string.Format(_urls.ParametersLocationStates, (int)EnumTypeConsult.Order));
                if (!stateResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    // Unlike the token failure above, a failed department query also pops the
                    // current page.
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }
                else
                {
                    APIResultStates resultado = stateResponse.Result as APIResultStates;
                    StateList = resultado.States;
                    // StateList is filled before OrderMakePage is pushed, so the departments exist
                    // by the time the page is shown.
                    await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderMakePage(), true);
                }
                #endregion
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMakeViewModel/GetStates Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Called from the SelectedState setter without being awaited. A failed token, a failed
        /// query or an exception each shows an alert and pops the current page. There is no
        /// connectivity check here, unlike in GetStates and LoadEPS.
        /// </summary>
        private async void LoadCities(Departamento value)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                #region Get CityList
                APIResponse TokenResponse = await apiService.GetToken(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);
                if (!TokenResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }
                // Cities are requested for the chosen department's Id, with a token from the
                // localization service.
                APIResponse cityResponse = await apiService.GetWithParameters<APIResultCities>(string.Format("{0}", _urls.UrlBaseLocalization), _urls.ServicePreFixLocation, _urls.ControllerLocationCitiesStates, _urls.TYPE_TOKEN_BEARER, TokenResponse.Result.ToString(), string.Format(_urls.ParametersLocationCitiesStates, (int)EnumTypeConsult.Order, value.Id));
                if (!cityResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }
                else
                {
                    APIResultCities resultado = cityResponse.Result as APIResultCities;
                    // Replacing CityList notifies the view; SelectedCity keeps whatever it held
                    // before.
                    CityList = resultado.Cities;
                }
                #endregion
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMakeViewModel/LoadCities Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Follows the same steps as LoadCities, but checks connectivity first and uses the EPS
        /// service with its own token, keyed by the city's Id. Every failure path pops the current
        /// page.
        /// </summary>
        private async void LoadEPS(Ciudades value)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                APIResponse CheckConnectionResponse = await apiService.CheckConnection();
                if (!CheckConnectionResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }

                #region Get EPSList
                APIResponse TokenResponse = await apiService.GetToken(_urls.UrlBaseEps, _urls.CONTROLLER_LOGIN_EPS, _urls.USER_NAME, _urls.PASSWORD);
                if (!TokenResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }
                APIResponse epsResponse = await apiService.GetWithParameters<APIResultEps>(string.Format("{0}", _urls.UrlBaseEps), _urls.ServicePreFixEps, _urls.ControllerLocationEpsCity, _urls.TYPE_TOKEN_BEARER, TokenResponse.Result.ToString(), string.Format(_urls.ParametersLocationEpsCity, (int)EnumTypeConsult.Order, value.Id));

                if (!epsResponse.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
                    return;
                }
                else
                {
                    APIResultEps resultado = epsResponse.Result as APIResultEps;
                    // Replacing EPSList notifies the view; SelectedEPS is left unchanged.
                    EPSList = resultado.Eps;
                }
                #endregion
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMakeViewModel/LoadEPS Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Proceeds only when department, city and EPS are all chosen, then picks the next page.
        /// </summary>
        private async void NextStep()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                string validfieldresult = this.ValidFields();
                // ValidFields returns an empty string only when all three selections are set;
                // otherwise its text becomes the alert body.
                if (!string.IsNullOrEmpty(validfieldresult))
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", validfieldresult, "Aceptar");
                    return;
                }

                // The drugstore view model is created every time validation passes, even when the
                // address branch is taken.
                MainViewModel.GetInstance().SelectDrugstore = new SelectDrugstoreViewModel();

                //Main ViewModel Get Parameter GlobalCapita
                string GlobalCapita = MainViewModel.GetInstance().Parameters.GetValueByKey(EnumKeyConfigApp.GlobalCapita);

                string capitaValue = string.Empty;
                // A GlobalCapita of "1" reads EmergencyController from the parameters already held
                // in MainViewModel; any other value fetches it from the API. A null GlobalCapita
                // makes Equals throw into the catch.
                if (!GlobalCapita.Equals("1"))
                {
                    //BackEnd Get Parameter EmergencyController
                    capitaValue = await MainViewModel.GetInstance().Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.EmergencyController);
                }
                else
                {
                    //Main ViewModel Get Parameter EmergencyController
                    capitaValue = MainViewModel.GetInstance().Parameters.GetValueByKey(EnumKeyConfigApp.EmergencyController);
                }

                //Compared
                if (SelectedEPS.HasPharmacy.Equals("1") && capitaValue.Equals("1"))
                {
                    // Drugstore selection needs both the EPS HasPharmacy flag and capitaValue to
                    // equal "1". For example, HasPharmacy "1" with capitaValue "0" takes the
                    // address step instead. A null HasPharmacy throws into the catch.
                    await MainViewModel.GetInstance().NavigationHandler.PushAsync(new SelectDrugstorePage(), true);
                }
                else
                {
                    // The address-step view model is stored before its page is pushed. Its
                    // InitializeViewModel runs only after the push, so the page appears first and
                    // the address history loads afterwards.
                    MainViewModel.GetInstance().OrderMake2 = new OrderMake2ViewModel();
                    await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderMake2Page(), true);
                    await MainViewModel.GetInstance().OrderMake2.InitializeViewModel();
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Collects one message per missing selection, in department, city, EPS order, and joins
        /// them with newlines. With only the department chosen, the result is "El campo Ciudad es
        /// requerido." and "El campo EPS es requerido." on two lines.
        /// </summary>
        private string ValidFields()
        {
            List<string> validFields = new List<string>();

            if (SelectedState == null)
            {
                validFields.Add(string.Format("El campo {0} es requerido.", "Departamento"));
            }

            if (SelectedCity == null)
            {
                validFields.Add(string.Format("El campo {0} es requerido.", "Ciudad"));
            }

            if (SelectedEPS == null)
            {
                validFields.Add(string.Format("El campo {0} es requerido.", "EPS"));
            }

            // An empty list joins to an empty string, which NextStep reads as valid.
            return string.Join(Environment.NewLine, validFields);
        }
    }
}
