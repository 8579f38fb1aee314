/*
 * Adds a command to the prescription model that opens its detail page. The command parameter must
 * be the item itself, since it is cast to FormulaItemViewModel. Its treatments and number build a
 * FormulaDetailViewModel, which is stored on MainViewModel before FormulaDetailPage is pushed.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Views.Orders;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class FormulaItemViewModel : ElectronicFormulaModel
    {
        public ICommand WatchElectronicFormulaCommand
        {
            get { return new Command(async (obj) => await WatchElectronicFormula(obj)); }
        }

        private async Task WatchElectronicFormula(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);

            var formulaSelected = (FormulaItemViewModel)obj;
            MainViewModel.GetInstance().FormulaDetail = new FormulaDetailViewModel(formulaSelected.Tratamiento, formulaSelected.Number);
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new FormulaDetailPage());

            MessagesHelper.LoadActivityIndicator(false);
        }
    }
}
