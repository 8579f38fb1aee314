// Stands in for Xamarin.Forms.Picker: a choice among ItemsSource; SelectedItem and SelectedIndex follow each other.
using System.Collections;

namespace Xamarin.Forms
{
    public class Picker : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).SelectedItem = (int)n >= 0 && (int)n < (((Picker)b).ItemsSource?.Count ?? 0) ? ((Picker)b).ItemsSource[(int)n] : null);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).SelectedIndex = ((Picker)b).ItemsSource?.IndexOf(n) ?? -1);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        /// <summary>How an item is shown (a binding on the item).</summary>
        public BindingBase ItemDisplayBinding { get; set; }
    }
}
