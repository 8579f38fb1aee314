/*
 * Loads the logged-in user's orders, already grouped by the service, into OrderGroupViewModels for
 * display. InitializeViewModel reads the user's identification from the shared MainViewModel and
 * takes two URLs from the app parameters. It gets a token for the grouped-orders URL and sends a
 * GET with it to the person URL. Any exception is logged, shown as an error message and closes the
 * page, and the activity indicator is hidden afterwards either way.
 */
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;

namespace AppMedicamentos.ViewModels
{
    public class OrderStatusViewModel : BaseViewModel
    {
        #region Atributes
        /// <summary>
        /// Referencia global a la instancia que invoca ApiService
        /// </summary>
        private readonly ApiService apiService;

        /// <summary>
        /// Referencia global al MainViewModel
        /// </summary>
        private MainViewModel mainViewModel;
        public List<OrderGroupViewModel> OrderGroupViewModels { get => orderGroupViewModels; set => SetProperty(ref orderGroupViewModels, value); }
        private List<OrderGroupViewModel> orderGroupViewModels;
        #endregion Attributes

        #region Contructors

        /// <summary>
        /// Constructor
        /// </summary>
        public OrderStatusViewModel()
        {
            this.apiService = new ApiService();
            this._urls = new UrlMedicamentos();
            this.Log = new Log(this.apiService, this._urls);
            this.mainViewModel = MainViewModel.GetInstance();
        }
        #endregion Contructors
        
        /// <summary>
        /// Metodo para inizilizar la informacion
        /// </summary>
        public async Task InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(action: true);

           
            try
            {
                string identificationType = mainViewModel.UserInfo.IdentificationType;
                string identification = mainViewModel.UserInfo.Identification;
                string urlConsultarGrouped = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.URI_Menu_ConsultarGrouped);
                string token = await apiService.GetToken(urlConsultarGrouped);
                string urlPerson = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.URI_Bff_CuentaPersonaIdentificacion);

                // string.Format puts the identification type at index 0 and the number at index 1
                // of the person URL template.
                string url = string.Format(urlPerson, identificationType, identification);

                var response = await apiService.GetWithParameters<APIResultOrderGrouped>(url, token);

                // A result of another type, or a null result whose Groups is then read, throws and
                // ends in the catch block.
                var result = (APIResultOrderGrouped)response.Result;

                // Setting the property raises change notification so the bound group list
                // refreshes.
                OrderGroupViewModels = result.Groups;
                
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderStatusViewModel/InitializeViewModel Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
                await MainViewModel.GetInstance().NavigationHandler.PopAsync(true);
            }
            
            MessagesHelper.LoadActivityIndicator(action: false);
        }
    }
}
