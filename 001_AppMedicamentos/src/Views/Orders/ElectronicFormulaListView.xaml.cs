/*
 * Exposes a list of TratamientoModel items and a string as two-way bindable properties for a
 * parent page, while the view's inner XAML binds to the control itself to show them.
 */
using AppMedicamentos.Models.Orders;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectronicFormulaListView : ContentView
    {
        /// <summary>
        /// Defaults to null with no change callback, so nothing shows until a binding or setter
        /// supplies a collection.
        /// </summary>
        public static BindableProperty ItemListProperty =
            BindableProperty.Create(nameof(ItemList), typeof(ObservableCollection<TratamientoModel>), typeof(ElectronicFormulaListView), default(ObservableCollection<TratamientoModel>), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public ObservableCollection<TratamientoModel> ItemList
        {
            get { return (ObservableCollection<TratamientoModel>)GetValue(ItemListProperty); }
            set { SetValue(ItemListProperty, value); }
        }

        public static BindableProperty TestTextProperty =
            BindableProperty.Create(nameof(TestText), typeof(string), typeof(ElectronicFormulaListView), default(string), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public string TestText
        {
            get { return (string)GetValue(TestTextProperty); }
            set { SetValue(TestTextProperty, value); }
        }

        public ElectronicFormulaListView()
        {
            InitializeComponent();
            // Binding only the inner content to this view leaves the view's own BindingContext
            // inherited from its parent, so the parent's bindings to ItemList still resolve.
            Content.BindingContext = this;
        }
    }
}
