/*
 * Lets the user pick one or more electronic prescriptions and then move on to choosing a delivery
 * time. The constructor keeps the given formula list and starts with an empty selection, and
 * UpdateListSelected toggles a formula in or out of that selection by its number.
 * ContinuePageCommand refuses to continue with nothing selected. Otherwise it builds and
 * initializes an OrderWhenReceiveViewModel on the shared MainViewModel and navigates only when
 * that view model produced schedule options. OpenOrderTakePhotoCommand switches to the photo-based
 * order page instead.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Views.Orders;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class ElectronicFormulaViewModel : BaseViewModel
    {
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        private Rectangle sizeFrame;
        private List<ElectronicFormulaModel> electronicFormulas;
        /// <summary>
        /// Formulas the user has ticked, in the order they were ticked; within this class they
        /// change only through UpdateListSelected.
        /// </summary>
        private List<ElectronicFormulaModel> electronicFormulasSelecteds;

        public Rectangle SizeFrame
        {
            get
            {
                return sizeFrame;
            }
            set
            {
                SetProperty(ref sizeFrame, value);
            }
        }

        public List<ElectronicFormulaModel> ElectronicFormulas
        {
            get
            {
                return electronicFormulas;
            }
            set
            {
                SetProperty(ref electronicFormulas, value);
            }
        }

        public List<ElectronicFormulaModel> ElectronicFormulasSelecteds
        {
            get
            {
                return electronicFormulasSelecteds;
            }
            set { electronicFormulasSelecteds = value; }
        }

        public ICommand ContinuePageCommand
        {
            // Each read of the property returns a new Command wrapping ContinuePage.
            get { return new Command(async (obj) => await ContinuePage(obj)); }
        }

        public ICommand OpenOrderTakePhotoCommand
        {
            get { return new Command(async (obj) => await OpenOrderTakePhoto(obj)); }
        }

        public ElectronicFormulaViewModel(List<ElectronicFormulaModel> formulaModel)
        {
            // The caller's list is stored as the same reference, so changes made to it by the
            // caller show up here.
            ElectronicFormulas = formulaModel;
            ElectronicFormulasSelecteds = new List<ElectronicFormulaModel>();
            Log = new Log(new ApiService(), new UrlMedicamentos());
        }

        public void UpdateListSelected(string selectedId)
        {
            // Formulas are matched on Number; an id with no matching formula leaves the selection
            // unchanged.
            var formula = ElectronicFormulas.FirstOrDefault(d => d.Number.Equals(selectedId));
            if (formula != null)
            {
                // Works as a toggle: calling twice with the same id, e.g. "A1", first adds that
                // formula and then removes it. Both the presence check and the removal rely on the
                // model's Equals.
                if (ElectronicFormulasSelecteds.Exists(es => es.Equals(formula)))
                {
                    ElectronicFormulasSelecteds.Remove(formula);
                }
                else
                {
                    ElectronicFormulasSelecteds.Add(formula);
                }
            }
        }

        private async Task OpenOrderTakePhoto(object obj)
        {
            // A new OrderTakePhotoViewModel replaces any earlier one on the shared MainViewModel
            // before the photo page is pushed.
            MainViewModel.GetInstance().OrderTakePhoto = new OrderTakePhotoViewModel();
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderTakePhotoPage());
        }

        private async Task ContinuePage(object obj)
        {

            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // With nothing selected, the content-managed NO_SELECTED_ELECTRONIC_FORMULA
                // message is shown and the user stays on this page.
                if (!ElectronicFormulasSelecteds.Any())
                {
                    var messageCMS = await contentService.GetMessageByName("NO_SELECTED_ELECTRONIC_FORMULA");
                    await MessagesHelper.ShowMessage(messageCMS.Content);
                }
                else
                {
                    MainViewModel.GetInstance().OrderWhenReceive = new OrderWhenReceiveViewModel();
                    await MainViewModel.GetInstance().OrderWhenReceive.InitializeViewModel();
                    // Navigation needs a non-null, non-empty SchedulerList; otherwise a generic
                    // error alert is shown and the user stays here.
                    if (MainViewModel.GetInstance().OrderWhenReceive.SchedulerList != null && MainViewModel.GetInstance().OrderWhenReceive.SchedulerList.Any())
                    {
                        await MainViewModel.GetInstance().NavigationHandler.PushAsync(
                        new OrderWhenReceive(MainViewModel.GetInstance().OrderWhenReceive.SchedulerList));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and shown as a generic alert instead of being rethrown, so
                // the activity indicator below is hidden on every path.
                await Log.TraceLogError("Error en ElectronicFormulaViewModel/ContinuePage", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            
            MessagesHelper.LoadActivityIndicator(false);
        }
    }
}
