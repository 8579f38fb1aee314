/*
 * Backs the pharmacy selection screen: it loads the delivery zones for a city, then asks a
 * pharmacy service for pharmacies in the chosen zone near the device's GPS position, and lets the
 * user filter that result by name. InitializeModel has to run first. It calls LoadLocalityZone,
 * which fills LocalityZones and preselects a placeholder entry, and then calls LoadDrugstores with
 * that selection. LoadDrugstores keeps the full service result in drugstoresOriginal and exposes
 * it through Drugstores, and SearchText later narrows Drugstores starting from drugstoresOriginal.
 * LoadDrugstores and SearchText share the IsBusy flag, so a call that arrives while either is
 * running changes nothing.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class DrugstoreViewModel : BaseViewModel
    {
        /// <summary>
        /// List bound to the screen; after a search it holds a filtered copy rather than the full
        /// result.
        /// </summary>
        private List<DrugstoreItemViewModel> drugstores;
        /// <summary>
        /// Full result of the last pharmacy query, kept so that each search filters every pharmacy
        /// instead of the previous filter's output.
        /// </summary>
        private List<DrugstoreItemViewModel> drugstoresOriginal;
        private DrugstoreItemViewModel drugstoreSelected;
        private List<LocalityZoneModel> localityZones;
        private LocalityZoneModel localityZonesSeleted;
        private Rectangle sizeFrame;
        private readonly ApiService apiService;
        /// <summary>
        /// Identification number and type of the person the order is for, chosen once in the
        /// constructor.
        /// </summary>
        private readonly string identification;
        private readonly string identificacionType;
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        #region Attributes

        /// <summary>
        /// Obtiene y establece la droguerias disponibles
        /// </summary>
        public List<DrugstoreItemViewModel> Drugstores
        {
            get { return drugstores; }
            // Raises change notification through SetProperty, unlike the DrugstoreSelected and
            // LocalityZones setters, which only assign the field.
            set { SetProperty(ref drugstores, value); }
        }

        /// <summary>
        /// Obtiene y estable la drogueria seleccionada por el usuario
        /// </summary>
        public DrugstoreItemViewModel DrugstoreSelected
        {
            get { return drugstoreSelected; }
            set { drugstoreSelected = value; }
        }

        /// <summary>
        /// Obtiene y establece las zonas del domicilio
        /// </summary>
        public List<LocalityZoneModel> LocalityZones
        {
            get { return localityZones; }
            set { localityZones = value; }
        }

        /// <summary>
        /// Obtiene y establece la zona seleccionada para el domicilio
        /// </summary>
        public LocalityZoneModel LocalityZonesSeleted
        {
            get { return localityZonesSeleted; }
            set 
            { 
                SetProperty(ref localityZonesSeleted, value); 
            }
        }

        /// <summary>
        /// Obtiene y establece el tamaño del frame contenedor
        /// </summary>
        public Rectangle SizeFrame
        {
            get { return sizeFrame; }
            set { SetProperty(ref sizeFrame, value); }
        }
        #endregion

        /// <summary>
        /// Constructores
        /// </summary>
        public DrugstoreViewModel()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);
            // Reads the user from the shared MainViewModel, so UserInfo must be set before this
            // view model is created.
            var user = MainViewModel.GetInstance().UserInfo;
            SizeFrame = new Rectangle(0.5, 50, 1, 330);

            // For an order placed on behalf of a third person, that person's identification is
            // used instead of the signed-in user's.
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

        /// <summary>
        /// Inicializador del modelo
        /// </summary>
        /// <param name="cityId">Ciudad seleccionada</param>
        public async Task<bool> InitializeModel(string cityId)
        {
            bool returned = true;

            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // The pharmacy query runs only when the zone query succeeded. LoadDrugstores
                // catches its own exceptions, so an error inside it still leaves this method
                // returning true.
                returned = await LoadLocalityZone(cityId);
                if (returned)
                    await LoadDrugstores(localityZonesSeleted);
            }
            catch (Exception ex)
            {
                // Any exception from the zone load shows a generic alert, is logged and turns the
                // result to false; the activity indicator is hidden afterwards in both paths.
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await Log.TraceLogError("Error DrugstoreViewModel/Initialize Method", ex);
                returned = false;
            }

            MessagesHelper.LoadActivityIndicator(false);

            return returned;
        }

        /// <summary>
        /// Consumo de servicio de zonas del domicilio
        /// </summary>
        /// <param name="cityId">Ciudad seleccionada</param>
        /// <returns>Lista de zonas del domicilio</returns>
        private async Task<bool> LoadLocalityZone(string cityId)
        {
            bool returned = true;

            // A new bearer token for the localization service is requested on every call, and the
            // city id is formatted into the zone query's parameters.
            var token = await this.apiService.Get_Token(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);
            var response = await this.apiService.GetWithParameters<APIResultLocalityZone>(_urls.UrlBaseLocalization, _urls.ServicePreFixLocation, _urls.CONTROLLER_LOCATION_ZONES, _urls.TYPE_TOKEN_BEARER, token, string.Format(_urls.PARAMETERS_LOCATION_ZONES, cityId));
            
            
            // On failure only a warning with the service URL and message is logged, and
            // LocalityZones and the selected zone keep their previous values.
            if (!response.IsSuccess)
            {
                await Log.TraceLogWarn($"Service Failed: {response.UrlService} {System.Environment.NewLine}Cause: {response.Message}");
                returned = false;
            }
            else
            {
                var zone = response.Result as APIResultLocalityZone;
                var select = new LocalityZoneModel
                {
                    NameZone = "-Seleccione-"
                };

                // The placeholder always ends up at index 0, either inserted ahead of the returned
                // zones or added as the only item when the service returned none.
                if (zone.LocalityZones.Any())
                {
                    zone.LocalityZones.Insert(0, select);
                }
                else
                {
                    zone.LocalityZones.Add(select);
                }

                LocalityZones = zone.LocalityZones;
                // Assigning the field bypasses SetProperty, so no change notification is raised
                // for the preselected placeholder, which InitializeModel then passes to
                // LoadDrugstores.
                localityZonesSeleted = LocalityZones.FirstOrDefault();
            }

            return returned;
        }

        /// <summary>
        /// Consumo de servicio de drogurias (pharmacies)
        /// </summary>
        public async Task LoadDrugstores(LocalityZoneModel value)
        {
            try
            {
                // If IsBusy is already set, the call returns without querying or touching the
                // list.
                if (!IsBusy)
                {
                    this.IsBusy = true;
                    // For the preselected placeholder this is whatever Id it was built with, since
                    // LoadLocalityZone sets only its name.
                    var idZone = value.Id;
                    string latitude = string.Empty;
                    string longitude = string.Empty;

                    // Without a position, latitude and longitude stay empty strings and the query
                    // still runs after an alert asking the user to enable GPS.
                    var position = await GPSLocationHelper.GetCurrentLocation();

                    if (position != null)
                    {
                        // ToString follows the current culture, which may write the decimal
                        // separator as a comma; replacing it turns, e.g., 4,6097 into 4.6097 for
                        // the query.
                        latitude = position.Latitude.ToString().Replace(',', '.');
                        longitude = position.Longitude.ToString().Replace(',', '.');
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alerta", "Es recomendable que permita acceder al GPS, adicionalmente tenerlo activo y vuelva a realizar la solcitud", "Aceptar");
                    }

                    // A separate token is requested from the pharmaceutical service, using the
                    // same user name and password as the localization service.
                    var token = await this.apiService.Get_Token(_urls.URL_BASE_PHARMACEUTICAL, _urls.CONTROLLER_LOGIN_PHARMACEUTICAL, _urls.USER_NAME, _urls.PASSWORD);

                    string pluginId = string.Empty;

                    // The request uses an empty controller, and formats zone id, longitude,
                    // latitude and an empty pluginId into the parameters in that order.
                    var response = await this.apiService.
                        GetWithParameters<APIResultDrugstore>(
                        _urls.URL_BASE_PHARMACEUTICAL, _urls.SERVICE_PRE_FIX_PHARMACEUTICAL, string.Empty, _urls.TYPE_TOKEN_BEARER, token,
                        string.Format(_urls.PARAMETERS_PHARMACEUTICAL, idZone, longitude, latitude, pluginId));

                    var drugstoresFinded = response.Result as APIResultDrugstore;
                    // Both fields reference the same list here; SearchText later assigns new lists
                    // to Drugstores, so this one stays the full result.
                    drugstoresOriginal = drugstoresFinded.Pharmacies;
                    Drugstores = drugstoresFinded.Pharmacies;

                    if (!Drugstores.Any())
                    {
                        var messageCMS = await contentService.GetMessageByName("BUSQUEDA_DROGUERIAS");
                        await MessagesHelper.ShowMessage(messageCMS.Content, "Alerta", "Aceptar");
                    }

                    this.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // On any exception the error is logged, a generic alert is shown and the current
                // page is popped, taking the user off this screen.
                await Log.TraceLogError("Ocurrió un error en DrugstoreViewModel/LoadDrugstores", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync();
            }
        }

        /// <summary>
        /// Buscador de drogueria (pharmacies)
        /// </summary>
        /// <param name="text"></param>
        public async Task<bool> SearchText(string text)
        {
            bool returned = true;

            MessagesHelper.LoadActivityIndicator(true);

            // While IsBusy is set, the list is left unchanged and the method returns true.
            if (!this.IsBusy)
            {
                this.IsBusy = true;
                if (!string.IsNullOrEmpty(text))
                {
                    // Case-insensitive substring match on Name over the full result; e.g. text
                    // "san" keeps a pharmacy named "Farmacia San Luis".
                    var drugstoresFilter = drugstoresOriginal.Where(w => w.Name.ToLower().Contains(text.ToLower())).ToList();
                    Drugstores = drugstoresFilter;
                    if (!Drugstores.Any())
                    {
                        var messageCMS = await contentService.GetMessageByName("BUSQUEDA_DROGUERIAS");
                        // The indicator is hidden before the message appears so the message is not
                        // shown under it.
                        MessagesHelper.LoadActivityIndicator(false);
                        await MessagesHelper.ShowMessage(messageCMS.Content, "Alerta", "Aceptar");
                        // Only a search with no matches returns false; null or empty text restores
                        // the full result and returns true.
                        returned = false;
                    }
                }
                else
                {
                    Drugstores = drugstoresOriginal;
                }

                this.IsBusy = false;
            }

            MessagesHelper.LoadActivityIndicator(false);

            return returned;
        }
    }
}
