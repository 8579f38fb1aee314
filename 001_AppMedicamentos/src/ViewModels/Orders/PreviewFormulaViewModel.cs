/*
 * Decides the next order step from whether the patient has electronic prescriptions:
 * InitializeViewModel queries the formula service and pushes either the manual preview page or the
 * electronic formula page. The patient is the third person in UserInfo when IsThirdPeople is set,
 * otherwise the user, fixed once at construction. GetElectronicFormulas returns true only when the
 * call succeeds, the response code is "200" and at least one formula has a number; it keeps those
 * formulas in ElectronicFormulasApi and maps them for the next page. The photo command starts the
 * picture-based path with a fresh OrderTakePhotoViewModel.
 */
namespace AppMedicamentos.ViewModels.Orders
{
    using Acr.UserDialogs;
    using AppMedicamentos.APIModels;
    using AppMedicamentos.APIModels.ElectronicFormula;
    using AppMedicamentos.Helpers;
    using AppMedicamentos.Models;
    using AppMedicamentos.Models.Orders;
    using AppMedicamentos.Services;
    using AppMedicamentos.Soporte.Framework.Constants;
    using AppMedicamentos.Soporte.Framework.Enumerators;
    using AppMedicamentos.Views.Orders;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    public class PreviewFormulaViewModel : BaseViewModel
    {
        private string messageFormula;

        private List<ElectronicFormulaModel> formulaModel;

        private readonly ApiService apiService;

        private MainViewModel mainViewModel;

        public List<Formula> ElectronicFormulasApi;

        private readonly string identification;

        private readonly string identificationType;

        /// <summary>
        /// Set by InitializeViewModel from the result of the formula lookup.
        /// </summary>
        public bool WasElectronicFormula
        {
            get; set;
        }

        public string MessageFormula
        {
            get { return messageFormula; }
            set { SetProperty(ref messageFormula, value); }
        }

        public ICommand OpenPageOrderTakePhotoCommand
        {
            get => new Command(async () => await OpenPageOrderTakePhoto());
        }

        public PreviewFormulaViewModel()
        {
            this.mainViewModel = MainViewModel.GetInstance();
            // The identity is chosen once here, so changing IsThirdPeople later does not affect an
            // existing instance.
            if (mainViewModel.UserInfo.IsThirdPeople)
            {
                this.identificationType = this.mainViewModel.UserInfo.ThirdPeopleIdentificationType;
                this.identification = this.mainViewModel.UserInfo.ThirdPeopleIdentification;
            }
            else
            {
                this.identification = this.mainViewModel.UserInfo.Identification;
                this.identificationType = this.mainViewModel.UserInfo.IdentificationType;
            }

            this.apiService = new ApiService();
            this._urls = new UrlMedicamentos();
            this.Log = new Log(this.apiService, this._urls);


        }

        public async Task InitializeViewModel()
        {
            this.WasElectronicFormula = await GetElectronicFormulas();
            if (!this.WasElectronicFormula)
            {
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new PreviewFormulaPage(), true);
            }
            else
            {
                // The mapped formulas are handed to a new ElectronicFormulaViewModel before the
                // page is pushed, so the page finds it already set.
                MainViewModel.GetInstance().ElectronicFormula = new ElectronicFormulaViewModel(this.formulaModel);
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new ElectronicFormulaPage(), true);
            }
        }

        private async Task<bool> GetElectronicFormulas()
        {

            string url = this._urls.URL_BASE_FORMULA + "/" + this._urls.CONTROLLER_LOGIN_FORMULA;
            // Token obtained from the formula login endpoint and sent with the formula query
            // below.
            string token = await this.apiService.GetTokenV2(url, this._urls.USER_NAME, this._urls.PASSWORD);
            // Hour window from the app parameters, passed as the last value of the formula query.
            string hours = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.HORAS_FORMULA_ELECTRONICA);
            // Fills the query template in the order identification, identification type, EPS id,
            // hours; OrderMake.SelectedEPS must be chosen before this runs.
            string paramters = string.Format(this._urls.PARAMETERS_GET_FORMULA,
                this.identification, this.identificationType, this.mainViewModel.OrderMake.SelectedEPS.IdEps, hours);

            url = this._urls.URL_BASE_FORMULA + "/" + this._urls.CONTROLLER_GET_FORMULA + paramters;

            var response = await this.apiService.GetV2<APIResponseGetElectronicFormulas>(url, token);

            // Each check below exits with false, in order: failed call, response code other than
            // "200", null formula list, empty list.
            if (!response.IsSuccess)
            {
                return false;
            }
            var result = (APIResponseGetElectronicFormulas)response.Result;

            if (!result.codigo.Equals("200"))
            {
                return false;
            }

            if (result.ObtenerPrescripcion.formula == null)
            {
                return false;
            }

            if (!result.ObtenerPrescripcion.formula.Any())
            {
                return false;
            }

            // Only formulas with a number are kept; for example three returned formulas with one
            // empty Numero leave two, and none left means false.
            var numbersFormulas = result.ObtenerPrescripcion.formula.Where(a => !string.IsNullOrEmpty(a.Numero)).ToList();
            if (numbersFormulas != null && numbersFormulas.Any())
            {
                this.ElectronicFormulasApi = numbersFormulas;
                this.formulaModel = this.MapperAPIElectronicToModel(numbersFormulas);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts each API formula and its treatments into models for the electronic formula
        /// page; a missing Tecnologia gives a null Code, while Producto itself is read directly.
        /// </summary>
        private List<ElectronicFormulaModel> MapperAPIElectronicToModel(List<Formula> formulas)
        {
            var electronicFormulaModels = new List<ElectronicFormulaModel>();
            ElectronicFormulaModel electronicFormulaModel;
            List<TratamientoModel> tratamiento;

            foreach (var formula in formulas)
            {
                tratamiento = formula.Tratamiento.Select(s => new TratamientoModel()
                {
                    Code = s.Producto.Tecnologia?.Codigo,
                    Descripcion = s.Producto.Descripcion,
                    ValidityDate = s.FechaVencimiento,
                    Quantity = s.Cantidad
                }).ToList();

                electronicFormulaModel = new ElectronicFormulaModel()
                {
                    Number = formula.Numero,
                    Status = formula.Status,
                    Date = DateTime.Now.ToString("dd/MM/yyyy"),
                    Tratamiento = tratamiento
                };

                electronicFormulaModels.Add(electronicFormulaModel);

            }

            return electronicFormulaModels;
        }

        /// <summary>
        /// A new OrderTakePhotoViewModel is stored on the main view model before its page is
        /// pushed, so each visit starts from a fresh state.
        /// </summary>
        private async Task OpenPageOrderTakePhoto()
        {
            MainViewModel.GetInstance().OrderTakePhoto = new OrderTakePhotoViewModel();
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderTakePhotoPage(), true);
        }
    }
}
