// Stands in for Xamarin.Forms.Picker: a choice among ItemsSource (SelectedItem).
using System.Collections;

namespace Xamarin.Forms
{
    public class Picker : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        /// <summary>How an item is shown (a binding on the item).</summary>
        public BindingBase ItemDisplayBinding { get; set; }
    }
}
