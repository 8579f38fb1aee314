/*
 * Represents one drugstore in a selectable list, with a toggle for its detail panel and a command
 * for choosing it. Choosing it resolves the patient's identity, then finds an existing address
 * record tied to that pharmacy or creates one. It stores the drugstore on the shared MainViewModel
 * and moves on to the electronic formula preview or to the photo step, depending on the selected
 * EPS.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.APIModels;
using AppMedicamentos.Views.Orders;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class DrugstoreItemViewModel: DrugstoreItemModel
    {
        private bool isVisibleDetail;
        private readonly ApiService apiService;
        ILog Log;
        UrlMedicamentos _urls;

        /// <summary>
        /// Filled by GetIdentificationUser and read by GetAddress and CreateAddress, so it must be
        /// set before either of them runs.
        /// </summary>
        string identificacionType, identification;
        public bool IsVisibleDetail
        {
            get => isVisibleDetail;
            set {
                isVisibleDetail = value;
            }
        }

        public ICommand SelectedExpandCommand => new Command(SelectedExpand);
        public ICommand SelectedItemCommand => new Command(SelectedItem);

        public DrugstoreItemViewModel()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Services.Log(apiService, _urls);
        }

        /// <summary>
        /// Toggles the detail flag on the command parameter rather than on this instance; a
        /// parameter of any other type throws on the cast.
        /// </summary>
        public void SelectedExpand(object obj)
        {
            var data = (DrugstoreItemViewModel)obj;
            data.IsVisibleDetail = !data.IsVisibleDetail;
        }

        /// <summary>
        /// Runs the steps in order: identity, Id check, address resolution, storing the selection,
        /// then branching. Any exception is logged and reported, and the indicator is turned off at
        /// the end of every path except the early return, which turns it off itself.
        /// </summary>
        private async void SelectedItem(object obj)
        {
            try
            {
                MessagesHelper.LoadActivityIndicator(true);

                GetIdentificationUser();

                var data = (DrugstoreItemViewModel)obj;

                if (string.IsNullOrEmpty(data.Id))
                {
                    await MessagesHelper.ShowMessage("Alerta", "Debe seleccionar una droguería.");
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }

                // Returns the same instance with AddressId set; that id may be empty when both the
                // lookup and the creation fail.
                data = await ValidAndCreatedAddress(data);
                MainViewModel.GetInstance().Drugstore.DrugstoreSelected = data;

                // An EPS whose ApplyElectronicFormula is "1" goes to the formula preview, which is
                // created and initialized here. Otherwise a photo view model is stored and its
                // page pushed.
                if (MainViewModel.GetInstance().OrderMake.SelectedEPS.ApplyElectronicFormula.Equals("1"))
                {
                    MainViewModel.GetInstance().PreviewFormula = new PreviewFormulaViewModel();
                    await MainViewModel.GetInstance().PreviewFormula.InitializeViewModel();
                }
                else
                {
                    MainViewModel.GetInstance().OrderTakePhoto = new OrderTakePhotoViewModel();
                    await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderTakePhotoPage());
                }
            }
            catch (Exception ex)
            {
                var result = await Log.TraceLogError("Ocurrió un error en DrugstoreViewModel.Continue", ex);
                await MessagesHelper.ShowMessage("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// When the user acts for a third person, that person's identification type and number are
        /// used instead of the user's own.
        /// </summary>
        private void GetIdentificationUser()
        {
            var userModel = MainViewModel.GetInstance().UserInfo;


            if (userModel.IsThirdPeople)
            {
                identificacionType = userModel.ThirdPeopleIdentificationType;
                identification = userModel.ThirdPeopleIdentification;
            }
            else
            {
                identification = userModel.Identification;
                identificacionType = userModel.IdentificationType;
            }
        }

        /// <summary>
        /// Prefers an existing address id and posts a new address only when the lookup returns an
        /// empty string.
        /// </summary>
        private async Task<DrugstoreItemViewModel> ValidAndCreatedAddress(DrugstoreItemViewModel drugstore)
        {
            var idAddress = await GetAddress(drugstore);
            if (!string.IsNullOrEmpty(idAddress))
            {
                drugstore.AddressId = idAddress;
            }
            else
            {
                drugstore.AddressId = await CreateAddress(drugstore);
            }

            return drugstore;
        }

        private async Task<string> GetAddress(DrugstoreItemViewModel drugstore)
        {
            var addressId = string.Empty;

            // The token from the scheduler login is used for the address-history query. That query
            // is filtered by identity type, identification, pharmacy id (empty when Id is empty)
            // and a fixed "0".
            var token = await apiService.Get_Token(_urls.URL_BASE_SCHEDULER, _urls.CONTROLLER_LOGIN_SCHEDULER, _urls.USER_NAME, _urls.PASSWORD);
            var pharmacyId = string.IsNullOrEmpty(drugstore.Id) ? string.Empty : drugstore.Id;
            var response = await apiService.GetWithParameters<APIResultAddress>(_urls.URL_BASE_ADDRESSHISTORY, _urls.SERVICE_PRE_FIX_ADDRESSHISTORY, _urls.CONTROLLER_ADDRESSHISTORY, _urls.TYPE_TOKEN_BEARER, token, string.Format(_urls.PARAMETERS_ADDRESSHISTORY, identificacionType, identification, pharmacyId, "0"));


            // A failed request and an empty result both yield an empty string, which makes the
            // caller create a new address.
            if (!response.IsSuccess)
            {
                return addressId;
            } 

            var result = response.Result as APIResultAddress;
            
          
            
            // When several records are returned, the id of the first one is used.
            addressId = result.Address != null && result.Address.Any() ? result.Address.FirstOrDefault().IdAddress : string.Empty;
            return addressId;

        }

        /// <summary>
        /// Posts an address built from the drugstore's own address and name, linked to the pharmacy
        /// id and the order's selected city, with Available "0" and empty comments. Returns an
        /// empty string, without throwing, when the token or the post fails.
        /// </summary>
        private async Task<string> CreateAddress(DrugstoreItemViewModel drugstore)
        {
            var addressId = string.Empty;

            var FullAddress = new AddressModel
            {
                Address = drugstore.AddressDrugstore,
                Comments = string.Empty,
                AddressName = drugstore.Name,
                IdentificationType = identificacionType,
                Identification = identification,
                IdCity = MainViewModel.GetInstance().OrderMake.SelectedCity.Id,
                Channel = "VALLANO",
                Available = "0",
                Pharmacy = drugstore.Id
            };

            var responseToken = await apiService.GetToken(_urls.URL_BASE_ADDRESSCREATE, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
            if (!responseToken.IsSuccess)
            {
                return addressId;
            }
            var response = await apiService.Post(_urls.URL_BASE_ADDRESSCREATE, _urls.SERVICE_PRE_FIX_ADDRESSCREATE, _urls.CONTROLLER_ADDRESSCREATE, _urls.TYPE_TOKEN_BEARER, responseToken.Result.ToString(), FullAddress);

            if (!response.IsSuccess)
            {
                return addressId;
            }

            // If Result is not an AddressModel, the as-cast gives null and reading IdAddress
            // throws; SelectedItem catches that exception.
            var item = response.Result as AddressModel;
            addressId = item.IdAddress;
            return addressId;
        }
    }
}
