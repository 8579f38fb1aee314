/*
 * Holds one electronic prescription for display: its id, date and detail lines, plus IsVisible and
 * IsSelected flags that raise change notifications through SetProperty, while the other properties
 * are plain auto-properties.
 */
using AppMedicamentos.Models.Orders;
using System.Collections.Generic;

namespace AppMedicamentos.ViewModels.Orders
{
    public class ElectronicFormulaItemViewModel : BaseViewModel
    {
        private bool isVisible;
        private bool isSelected;

        public string FormulaID { get; set; }

        public string FormulaDate { get; set; }

        public List<ElectronicFormulaItemDetailModel> FormulaDetail { get; set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
    }
}
