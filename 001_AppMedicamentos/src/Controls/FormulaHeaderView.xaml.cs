/*
 * Displays one formula's header, number and date, with a collapsible list of its treatment items.
 * The view binds its own content to itself, so the XAML reads the bindable properties declared
 * here. Tapping the expand button raises ExpandButtonClicked with the list as the tap parameter,
 * and ExpandButtonTabCommand toggles that list's visibility. The item-count note follows the
 * list's visibility. Checking the box reports this formula's number to the shared main view
 * model's electronic formula.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormulaHeaderView : ContentView
    {
        public static BindableProperty NumerFormulaTextProperty = BindableProperty.Create(
            propertyName: "NumerFormulaText",
            returnType: typeof(string),
            declaringType: typeof(FormulaHeaderView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Two-way, so a bound source can receive the number, which the checkbox handler then
        /// passes to the view model as this formula's key.
        /// </summary>
        public static BindableProperty NumerFormulaProperty = BindableProperty.Create(
            propertyName: "NumerFormula",
            returnType: typeof(string),
            declaringType: typeof(FormulaHeaderView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty DateFormulaProperty = BindableProperty.Create(
            propertyName: "DateFormula",
            returnType: typeof(string),
            declaringType: typeof(FormulaHeaderView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty IsOpenDetailProperty = BindableProperty.Create(
            propertyName: "IsOpenDetail",
            returnType: typeof(bool),
            declaringType: typeof(FormulaHeaderView),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty DetailListProperty = BindableProperty.Create(
            propertyName: "DetailList",
            returnType: typeof(List<TratamientoModel>),
            declaringType: typeof(FormulaHeaderView),
            defaultValue: new List<TratamientoModel>(),
            defaultBindingMode: BindingMode.OneWay);
        private MainViewModel mainViewModel;

        /// <summary>
        /// Reads DetailList directly, so it is 0 for the default empty list.
        /// </summary>
        public int QuantityTratamients
        {
            get
            {
                return DetailList.Count;
            }
        }

        public List<TratamientoModel> DetailList
        {
            get { return (List<TratamientoModel>)GetValue(DetailListProperty); }
            // Only assignments through this CLR property run the note update below; values applied
            // by a binding go straight to SetValue and skip it.
            set
            {
                SetValue(DetailListProperty, value);
                // Counts above 1 give the plural wording; for example, 3 items give "Esta fórmula
                // tiene [3] ítems". An empty list leaves the previous note text in place.
                if(DetailList.Count > 1)
                {
                    lblNoteMore.Text = String.Format("Esta fórmula tiene [{0}] ítems", DetailList.Count);
                }
                else if (DetailList.Count > 0)
                {
                    lblNoteMore.Text = String.Format("Esta fórmula tiene [{0}] ítem", DetailList.Count);
                }
                // Keeps the note shown only while the detail list is expanded.
                lblNoteMore.IsVisible = ltvDetails.IsVisible;
            }
        }

        public bool IsOpenDetail
        {
            get { return (bool)GetValue(IsOpenDetailProperty); }
            set { SetValue(IsOpenDetailProperty, value); }
        }

        public string DateFormula
        {
            get { return (string)GetValue(DateFormulaProperty); }
            set { SetValue(DateFormulaProperty, value); }
        }

        public string NumerFormula
        {
            get { return (string)GetValue(NumerFormulaProperty); }
            set { SetValue(NumerFormulaProperty, value); }
        }

        public string NumerFormulaText
        {
            get { return (string)GetValue(NumerFormulaTextProperty); }
            set { SetValue(NumerFormulaTextProperty, value); }
        }

        public FormulaHeaderView()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            // Binds the content rather than the view itself, so the properties set on this control
            // by its host page keep the page's binding context.
            Content.BindingContext = this;
            var tap = new TapGestureRecognizer();
            tap.NumberOfTapsRequired = 1;
            // The Tapped handler receives ltvDetails through TappedEventArgs.Parameter, which lets
            // subscribers pass the list to ExpandButtonTabCommand.
            tap.CommandParameter = ltvDetails;
            tap.Tapped += ExpandButton_Clicked;

            expButton.GestureRecognizers.Add(tap);
            // Watches the list so the note follows every visibility change, including ones made
            // from outside this class.
            ltvDetails.PropertyChanged += LtvDetails_PropertyChanged;
        }

        /// <summary>
        /// Filters by property name because PropertyChanged fires for every property of the list.
        /// </summary>
        private void LtvDetails_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsVisible"))
            {
                lblNoteMore.IsVisible = ltvDetails.IsVisible;
            }
        }
        public event EventHandler ExpandButtonClicked;
        public virtual void ExpandButton_Clicked(object sender, EventArgs e)
        {
            // Let's raise the event
            ExpandButtonClicked?.Invoke(sender, e);  // Notify all subscribers
        }
        public event EventHandler CheckedClicked;

        public virtual void Checked_Clicked(object sender, EventArgs e)
        {
            // Let's raise the event
            CheckedClicked?.Invoke(sender, e);  // Notify all subscribers
        }
        public ICommand ExpandButtonTabCommand
        {
            get
            {
                // Builds a new Command on each read; the parameter is expected to be the ListView
                // supplied as the tap parameter.
                return new Command(async (obj) =>
                {
                    await ExpandButtonTab(obj);
                });
            }
        }

        async Task ExpandButtonTab(object obj)
        {
            // A non-ListView parameter makes this cast throw. A null one passes the cast and is
            // skipped by the check.
            ListView objListView = (ListView)obj;
            if (objListView != null)
            {
                // Flipping IsVisible raises LtvDetails_PropertyChanged, which shows or hides the
                // count note to match.
                objListView.IsVisible = !objListView.IsVisible;
            }
        }
        private void ckcCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Passes NumerFormula, so the view model relies on that property having been set
            // before the box is checked.
            mainViewModel.ElectronicFormula.UpdateListSelected(this.NumerFormula);
        }
        /// <summary>
        /// Exposes the inner controls so a host can work with them directly, for example to hand
        /// the list to the expand command.
        /// </summary>
        public ExpandButton GetExpandButton()
        {
            return this.expButton;
        }

        public ListView GetListView()
        {
            return this.ltvDetails;
        }
    }
}
