/*
 * Backs one row of the profile address list with select, edit and delete commands. Edit and delete
 * both go through the shared MainViewModel singleton. Edit hands this row to a new address manager
 * view model and opens its page. Delete calls the address API and then removes the matching row
 * from the profile view model's AddressList. Both show the activity indicator while they work and
 * log exceptions instead of rethrowing them.
 */
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Views.Orders;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    /// <summary>
    /// Representa la lógica de presentación para la la clase AddressItem
    /// </summary>
    public class AddressItemViewModel : AddressModel
    {
        #region Attributes

        private bool selected;
        private string cityState;

        /// <summary>
        /// Singleton that supplies the navigation handler, the configuration parameters and the
        /// profile view model that Edit and Delete use.
        /// </summary>
        private readonly MainViewModel mainViewModel;
        private readonly ILog Log;
        private readonly ApiService apiService;
        private readonly IApiContentManagerService contentService;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Plain field-backed flag that ItemSelect sets to true; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        /// <summary>
        /// Built on each read from the inherited city and department names, so Bogotá and
        /// Cundinamarca give "Bogotá-Cundinamarca".
        /// </summary>
        public string CityState
        {
            get { return this.CityName + "-" + this.DepartmentName; }
        }

        /// <summary>
        /// Each read creates a new Command. ItemSelect sets the flag on the object passed as the
        /// parameter, which need not be this instance, and it throws InvalidCastException if that
        /// object is not an AddressItemViewModel.
        /// </summary>
        public ICommand ItemSelectCommand
        {
            get
            {
                return new Command(this.ItemSelect);
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return new Command(this.Edit);
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new Command(this.Delete);
            }
        }
        
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor de la clase AddressItemViewModel
        /// </summary>
        public AddressItemViewModel()
        {
            this.mainViewModel = MainViewModel.GetInstance();
            this.apiService = new ApiService();
            this.contentService = new ApiContentManagerService();
            Log = new Services.Log(apiService);
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Metodo de seleccionar Item
        /// </summary>
        /// <param name="obj">Parametro</param>
        private void ItemSelect(object obj)
        {
            AddressItemViewModel address = (AddressItemViewModel)obj;
            address.Selected = true;
        }

        /// <summary>
        /// Metodo de editar Item
        /// </summary>
        /// <param name="obj">Direccion a editar</param>
        private async void Edit(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                var result = (AddressItemViewModel)obj;

                // The row is stored on the main view model and initialized before the page is
                // pushed. An exception at any step skips the remaining steps and is only logged.
                this.mainViewModel.AddressManager = new AddressManagerViewModel(result, true);
                await this.mainViewModel.AddressManager.InitializeViewModel();
                await this.mainViewModel.NavigationHandler.PushAsync(new AddressManagerPage(), true);
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error AddressItemViewModel/AddressCreate Method", ex);
            }

            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Metodo de eliminar Item
        /// </summary>
        /// <param name="idAdress">Parametro id de la direccion</param>
        private async void Delete(object idAdress)
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // The confirmation text comes from the content service. If the user answers No,
                // the only other thing that happens is hiding the indicator.
                var message = await contentService.GetMessageByName("QUESTION_DELETED_LOCATION");
                bool confirmResult = await MessagesHelper.ConfirmMessage("Información", message.Content, "Sí", "No");

                if (confirmResult)
                {
                    // A token is first requested against the address API base URL. Then the delete
                    // URL template is read and the id is inserted at {0}, so a template ending in
                    // "/{0}" with id 15 yields a URL ending in "/15".
                    string url = await this.mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.URL_BASE_WS_Address_UrlApi);
                    string token = await this.apiService.GetToken(url);

                    url = await this.mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.URL_BASE_WS_Address_DeleteAddress);
                    string urlAction = string.Format(url, idAdress);
                    APIResponse result = await this.apiService.DeleteDirect<APIResultRoot>(urlAction, token);
                    if (result.IsSuccess)
                    {
                        // On success, the first row whose IdAddress equals the passed id is
                        // removed, and the ObservableCollection updates the bound view. If no row
                        // matches, the list stays unchanged and the success message is still
                        // shown.
                        AddressItemViewModel addressDeleted = this.mainViewModel.ProfileManagement.AddressList.FirstOrDefault(s => s.IdAddress.Equals(idAdress));
                        if (addressDeleted != null)
                            this.mainViewModel.ProfileManagement.AddressList.Remove(addressDeleted);

                        message = await contentService.GetMessageByName("DELETED_LOCATION");
                        await MessagesHelper.ShowMessage(message.Content, "Exitoso", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error AddressItemViewModel/Delete Method", ex);
            }

            MessagesHelper.LoadActivityIndicator(false);
        }

        #endregion Methods
    }
}
