/*
 * Supplies a prescription detail page with an icon, a display title and the treatment lines. The
 * constructor takes IconPath from MainViewModel.OrderStatusDetail, so that must be set first. It
 * prefixes the number, so "123" becomes "Fórmula #123", and copies the treatments into an
 * ObservableCollection, so later changes to the passed list are not reflected.
 */
using AppMedicamentos.Models.Orders;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AppMedicamentos.ViewModels.Orders
{
    public class FormulaDetailViewModel : BaseViewModel
    {
        private string iconPath;
        private string formulaNumber;
        private ObservableCollection<TratamientoModel> tratamentList;

        public string IconPath
        {
            get
            {
                return iconPath;
            }
            set
            {
                SetProperty(ref iconPath, value);
            }
        }

        public ObservableCollection<TratamientoModel> TratamentList
        {
            get
            {
                return tratamentList;
            }
            set
            {
                SetProperty(ref tratamentList, value);
            }
        }

        public string FormulaNumber
        {
            get
            {
                return formulaNumber;
            }
            set
            {
                SetProperty(ref formulaNumber, value);
            }
        }

        public FormulaDetailViewModel(List<TratamientoModel> _tratamientsList, string _formulaNumber)
        {
            IconPath = MainViewModel.GetInstance().OrderStatusDetail.IconPath;
            FormulaNumber = "Fórmula #" + _formulaNumber;
            TratamentList = new ObservableCollection<TratamientoModel>(_tratamientsList);
        }
    }
}
