/*
 * Drives a form for creating or editing a delivery address, used both from the order flow and from
 * the user profile. The constructor fixes the mode: edit when an existing item is passed, and
 * profile or order by a flag. InitializeViewModel fills the form from that item, from the order's
 * current state and city, or from a states request, and changing SelectedState starts a cities
 * request. The save command validates the fields and then posts a new address or puts the edited
 * one. It then updates the matching address list held on the shared MainViewModel, shows a
 * confirmation text and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.APIModels;
using Newtonsoft.Json;
using AppMedicamentos.Soporte.Framework.Constants;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class AddressManagerViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor: true when an existing address item was passed, which
        /// switches initialization to prefilling and saving to the update request.
        /// </summary>
        private readonly bool isEditAddress;
        /// <summary>
        /// The item being edited, assigned only in edit mode and null otherwise; EditAddress writes
        /// the form values onto this same instance, so the caller's object changes as well.
        /// </summary>
        private readonly AddressItemViewModel addressItem;
        private string addressName;
        private string address;
        private string comments;
        private string addressId;
        private List<Departamento> _stateList;
        private Departamento _selectedState;
        private List<Ciudades> _cityList;
        private Ciudades _selectedCity;

        private readonly ApiService apiService;
        private readonly MainViewModel mainViewModel;
        private readonly IApiContentManagerService contentService;

        public string AddressName
        {
            get => addressName;
            set => SetProperty(ref addressName, value);
        }
        public string Address
        {
            get => address;
            set => SetProperty(ref address, value);
        }
        public string Comments
        {
            get => comments;
            set => SetProperty(ref comments, value);
        }
        public bool IsFromProfile { get; set; }
        /// <summary>
        /// True only when the form is opened from the profile without an item, that is, a new
        /// profile address; that is also the only case in which InitializeViewModel loads the state
        /// list.
        /// </summary>
        public bool EnableDropDown { get; set; }
        public List<Departamento> StateList
        {
            get => _stateList;
            set => SetProperty(ref _stateList, value);
        }
        /// <summary>
        /// Assigning a different, non-null instance starts LoadCities for it before the value is
        /// stored. LoadCities is async void, so the setter does not wait and CityList is replaced
        /// later. Reassigning the same reference, or null, loads nothing; because the check is by
        /// reference, a newly built object with the same Id still triggers a reload.
        /// </summary>
        public Departamento SelectedState
        {
            get => _selectedState;
            set
            {
                if (!ReferenceEquals(value, _selectedState))
                {
                    if (value != null)
                    {
                        LoadCities(value);
                    }
                }
                SetProperty(ref _selectedState, value);
            }
        }
        public List<Ciudades> CityList
        {
            get => _cityList;
            set => SetProperty(ref _cityList, value);
        }
        public Ciudades SelectedCity
        {
            get => _selectedCity;
            set => SetProperty(ref _selectedCity, value);
        }

        /// <summary>
        /// A new Command object is built on every read of this property.
        /// </summary>
        public ICommand SaveAddressCommand => new Command(SaveAddress);


        /// <summary>
        /// Passing an item means edit mode; isFromProfile picks whether identity and lists come
        /// from the user profile or from the current order. Example: (null, true) is a new profile
        /// address with drop-downs enabled, while (item, true) is an edit with them disabled.
        /// </summary>
        public AddressManagerViewModel(AddressItemViewModel pAddressItem = null, bool isFromProfile = false)
        {
            isEditAddress = pAddressItem != null;
            EnableDropDown = isFromProfile && pAddressItem == null;

            IsFromProfile = isFromProfile;
            if (isEditAddress)
            {
                addressItem = pAddressItem;
                Title = "Editar dirección";
            }
            else
            {
                Title = "Nueva dirección";
            }

            contentService = new ApiContentManagerService();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Services.Log(apiService, _urls);
            mainViewModel = MainViewModel.GetInstance();
        }

        /// <summary>
        /// Must be awaited after construction and before the user saves, since it sets the fields
        /// that ValidateFields checks. The activity indicator is turned on here and off at the end,
        /// including after a caught exception.
        /// </summary>
        public async Task InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                if (isEditAddress)
                {
                    addressId = addressItem.IdAddress;
                    Address = addressItem.Address;
                    AddressName = addressItem.AddressName;
                    Comments = addressItem.Comments;
                    // In profile edit mode the state and city are rebuilt from the item's stored
                    // names and ids. The new state object always differs by reference, so its
                    // setter also fetches that state's cities.
                    if (IsFromProfile)
                    {
                        SelectedState = new Departamento()
                        {
                            Name = addressItem.DepartmentName,
                            Id = addressItem.DepartmentId
                        };

                        SelectedCity = new Ciudades()
                        {
                            Name = addressItem.CityName,
                            Id = addressItem.IdCity
                        };
                    }
                    else
                    {
                        // Order mode reuses the state and city already chosen for the order. The
                        // city is set first; the state assignment that follows may start a cities
                        // request that replaces CityList but leaves SelectedCity in place.
                        SelectedCity = mainViewModel.OrderMake.SelectedCity;
                        SelectedState = mainViewModel.OrderMake.SelectedState;
                    }
                }
                else
                {
                    // A new profile address needs the state list, so connectivity is checked first
                    // and the page is closed when there is no connection.
                    if (IsFromProfile)
                    {
                        var connection = await apiService.CheckConnection();
                        if (!connection.IsSuccess)
                        {
                            await Application.Current.MainPage.DisplayAlert("Alerta", connection.Message, "Aceptar");
                            await MainViewModel.GetInstance().NavigationHandler.PopAsync();

                            MessagesHelper.LoadActivityIndicator(false);
                            return;
                        }

                        // The token string from the localization login is used as the bearer token
                        // for the states request, which is filtered by the order consult type.
                        var tokenResponsLocalization = await apiService.Get_Token(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);

                        var responseLocalization = await apiService.GetWithParameters<APIResultStates>(_urls.UrlBaseLocalization, _urls.ServicePreFixLocation, _urls.ControllerLocationStates, _urls.TYPE_TOKEN_BEARER, tokenResponsLocalization, string.Format(_urls.ParametersLocationStates, (int)EnumTypeConsult.Order));
                        if (!responseLocalization.IsSuccess)
                        {
                            await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                            await MainViewModel.GetInstance().NavigationHandler.PopAsync();

                            MessagesHelper.LoadActivityIndicator(false);
                            return;
                        }

                        var resultState = responseLocalization.Result as APIResultStates;
                        // Filling StateList lets the user pick a state, which then loads its
                        // cities through the SelectedState setter.
                        StateList = resultState.States;
                    }
                    else
                    {
                        SelectedCity = mainViewModel.OrderMake.SelectedCity;
                        SelectedState = mainViewModel.OrderMake.SelectedState;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during loading is logged and reported with a generic message; here
                // the page stays open, unlike the connection and states failures above, which pop
                // it.
                var result = await Log.TraceLogError("Error AddressManagerViewModel/LoadPage Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Async void because it is the command handler. Exceptions from EditAddress or
        /// CreateAddress are caught here, and the indicator is turned off at the end whichever path
        /// ran.
        /// </summary>
        private async void SaveAddress(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {

                // ValidateFields returns an empty string when every field is filled, otherwise one
                // message per missing field; it is called again to obtain the text to display.
                if (!string.IsNullOrEmpty(ValidateFields()))
                {
                    await MessagesHelper.ShowMessage(ValidateFields(), "Alerta");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                if (isEditAddress) await EditAddress();
                else await CreateAddress();
            }
            catch (Exception ex)
            {
                var result = await Log.TraceLogError("Error CreateAddressViewModel/SaveAddress Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Adds a message for each missing field in a fixed order (state, city, name, address,
        /// comments) and joins them with newlines. Example: with only AddressName and Comments
        /// empty, the result has two lines; with all fields filled it is an empty string. Strings
        /// are tested with IsNullOrEmpty, so a value of only spaces passes.
        /// </summary>
        private string ValidateFields()
        {
            List<string> errors = new List<string>();

            if (SelectedState == null)
            {
                errors.Add("El campo " + "Departamento" + " es requerido.");
            }

            if (SelectedCity == null)
            {
                errors.Add("El campo " + "Ciudad" + " es requerido.");
            }

            if (string.IsNullOrEmpty(AddressName))
            {
                errors.Add("El campo " + "Nombre ubicación" + " es requerido.");
            }

            if (string.IsNullOrEmpty(Address))
            {
                errors.Add("El campo " + "Dirección" + " es requerido.");
            }

            if (string.IsNullOrEmpty(Comments))
            {
                errors.Add("El campo " + "Información adicional" + " es requerido.");
            }

            return string.Join(Environment.NewLine, errors);
        }

        /// <summary>
        /// Posts a new address, then places the server's returned item at the head of the relevant
        /// list as the selected entry.
        /// </summary>
        private async Task CreateAddress()
        {
            MessagesHelper.LoadActivityIndicator(true);
            AddressItemViewModel FullAddress;

            FullAddress = new AddressItemViewModel
            {
                Address = Address,
                Comments = Comments,
                AddressName = AddressName,
                Channel = "VALLANO",
                Available = "1"
            };

            // In order mode the identity comes from the order's patient data and the city from the
            // order's selected city. In profile mode the identity comes from the logged-in user
            // and the city from the one picked on this form.
            if (!IsFromProfile)
            {
                FullAddress.IdentificationType = mainViewModel.OrderMake2.identificacionType;
                FullAddress.Identification = mainViewModel.OrderMake2.identification;
                FullAddress.IdCity = mainViewModel.OrderMake.SelectedCity.Id;
            }
            else
            {
                FullAddress.IdentificationType = mainViewModel.UserInfo.IdentificationType;
                FullAddress.Identification = mainViewModel.UserInfo.Identification;
                FullAddress.IdCity = SelectedCity.Id;
            }

            // The token string from the address-create login is used as the bearer token for the
            // post.
            var token = await apiService.Get_Token(_urls.URL_BASE_ADDRESSCREATE, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
            var response = await apiService.Post(_urls.URL_BASE_ADDRESSCREATE, _urls.SERVICE_PRE_FIX_ADDRESSCREATE, _urls.CONTROLLER_ADDRESSCREATE, _urls.TYPE_TOKEN_BEARER, token, FullAddress);

            if (!response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                MessagesHelper.LoadActivityIndicator(false);

                return;
            }
            
            // The returned object is cast to AddressItemViewModel. The form values and the chosen
            // state and city names are then written onto it, so the list can display them.
            var responseAddress = (AddressItemViewModel)response.Result;
            responseAddress.Address = Address;
            responseAddress.AddressName = AddressName;
            responseAddress.Comments = Comments;
            responseAddress.DepartmentName = SelectedState.Name;
            responseAddress.CityName = SelectedCity.Name;
            responseAddress.Selected = true;
            // Every existing entry is deselected and the new one inserted at index 0, so the new
            // address is the selected one. A null or empty list is replaced by a new list holding
            // only this entry.
            if (!IsFromProfile)
            {
                if (mainViewModel.OrderMake2.AddressList2 != null && mainViewModel.OrderMake2.AddressList2.Any())
                {
                    mainViewModel.OrderMake2.AddressList2.ForEach(f => { f.Selected = false; });
                    mainViewModel.OrderMake2.AddressList2.Insert(0, responseAddress);
                }
                else
                {
                    mainViewModel.OrderMake2.AddressList2 = new List<AddressItemViewModel>();
                    mainViewModel.OrderMake2.AddressList2.Add(responseAddress);
                }

                // After the refresh, the new item also becomes the order's selected address.
                mainViewModel.OrderMake2.RefreshAddress(null);
                mainViewModel.OrderMake2.SelectedAddress = responseAddress;
            }
            else
            {
                // The profile list is copied to a List, changed, then wrapped in a new
                // ObservableCollection and assigned, so the property receives a fresh collection.
                // Example: stored addresses A and B become [new, A, B], with A and B deselected.
                List<AddressItemViewModel> lstAddress = null;
                if (mainViewModel.ProfileManagement.AddressList != null)
                {
                    lstAddress = mainViewModel.ProfileManagement.AddressList.ToList();
                }

                if (lstAddress != null && lstAddress.Any())
                {
                    lstAddress.ForEach(f => { f.Selected = false; });
                    lstAddress.Insert(0, responseAddress);
                }
                else
                {
                    lstAddress = new List<AddressItemViewModel>();
                    lstAddress.Add(responseAddress);
                }

                mainViewModel.ProfileManagement.AddressList = new System.Collections.ObjectModel.ObservableCollection<AddressItemViewModel>(lstAddress);
            }
            // The confirmation text is fetched by name from the content service and shown before
            // the page is popped.
            var message = await contentService.GetMessageByName("UPDATED_LOCATION");
            await MessagesHelper.ShowMessage(message.Content, "Exitoso");

            await mainViewModel.NavigationHandler.PopAsync();
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Sends an update for the edited item. Only comments, name and address are copied from the
        /// form; the state and city selections are not written to the model. Id is set from
        /// IdAddress before the request.
        /// </summary>
        private async Task EditAddress()
        {
            var token = await apiService.Get_Token(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
            var model = addressItem;
            model.Comments = Comments;
            model.AddressName = AddressName;
            model.Address = Address;
            model.Id = model.IdAddress;
            model.Channel = "VALLANO";

            var response = await apiService.Put<AddressModel, Resultado>(_urls.URL_BASE_PATIENT_USERIDENTITY, _urls.SERVICE_PRE_FIX_PATIENT_USERIDENTITY, _urls.CONTROLLER_PATIENT_ADDRESS_UPDATE, _urls.TYPE_TOKEN_BEARER, token, model);

            // On failure it returns without popping the page; SaveAddress then turns the indicator
            // off.
            if (!response.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                return;
            }

            // The list entry whose IdAddress equals the sent Id is located, removed and reinserted
            // at the same index, and the list is then assigned back to its owner.
            if (!IsFromProfile)
            {
                var updatedAddressList = mainViewModel.OrderMake2.AddressList2;
                var targetAddress = updatedAddressList.FirstOrDefault(f => f.IdAddress.Equals(model.Id));

                var index = updatedAddressList.IndexOf(targetAddress);
                updatedAddressList.RemoveAt(index);
                updatedAddressList.Insert(index, targetAddress);
                mainViewModel.OrderMake2.AddressList2 = updatedAddressList;
                mainViewModel.OrderMake2.RefreshAddress(null);
            }
            else
            {
                var updatedAddressList = mainViewModel.ProfileManagement.AddressList;
                var targetAddress = updatedAddressList.FirstOrDefault(f => f.IdAddress.Equals(model.Id));
                var index = updatedAddressList.IndexOf(targetAddress);
                updatedAddressList.RemoveAt(index);
                updatedAddressList.Insert(index, targetAddress);
                mainViewModel.ProfileManagement.AddressList = updatedAddressList;
            }
            var message = await contentService.GetMessageByName("UPDATED_LOCATION");
            await MessagesHelper.ShowMessage(message.Content, "Exitoso");

            await mainViewModel.NavigationHandler.PopAsync();
        }

        /// <summary>
        /// Fetches the cities of the given state into CityList. It is async void and started from
        /// the SelectedState setter, so callers cannot await it. A failed token, a failed request
        /// or an exception closes the page.
        /// </summary>
        private async void LoadCities(Departamento value)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {

                // Unlike the states request, this token call returns a response object, so success
                // is checked and Result is converted to the token string.
                var tokenResponsLocalization = await apiService.GetToken(_urls.UrlBaseLocalization, _urls.CONTROLLER_LOGIN_LOCALIZATION, _urls.USER_NAME, _urls.PASSWORD);
                if (!tokenResponsLocalization.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopAsync();

                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                // The query parameters are the order consult type and the chosen state's Id.
                var cityResponseLocalization = await apiService.GetWithParameters<APIResultCities>(_urls.UrlBaseLocalization, _urls.ServicePreFixLocation, _urls.ControllerLocationCitiesStates, _urls.TYPE_TOKEN_BEARER, tokenResponsLocalization.Result.ToString(), string.Format(_urls.ParametersLocationCitiesStates, (int)EnumTypeConsult.Order, value.Id));

                if (!cityResponseLocalization.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");

                    await MainViewModel.GetInstance().NavigationHandler.PopAsync();

                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                var resultCities = cityResponseLocalization.Result as APIResultCities;
                CityList = resultCities.Cities;
            }
            catch (Exception ex)
            {
                var result = await Log.TraceLogError("Error AddressManagerViewModel/LoadCities Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error");

                await MainViewModel.GetInstance().NavigationHandler.PopAsync();

            }
            MessagesHelper.LoadActivityIndicator(false);
        }

    }
}
