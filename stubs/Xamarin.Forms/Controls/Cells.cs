// Stands in for Xamarin.Forms.Cell, ViewCell, TextCell, ImageCell and MenuItem: the rows of a ListView.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Unlike Xamarin.Forms, this Cell has no Tapped event, IsEnabled or Height; it keeps only
    /// ContextActions.
    /// </summary>
    public abstract class Cell : Element
    {
        private readonly ElementList<MenuItem> contextActions;

        protected Cell()
        {
            contextActions = new ElementList<MenuItem>(this);
        }

        public IList<MenuItem> ContextActions => contextActions;

        internal override IEnumerable<Element> LogicalChildren => contextActions;
    }

    public class ViewCell : Cell
    {
        public static readonly BindableProperty ViewProperty = BindableProperty.Create(nameof(View), typeof(View), typeof(ViewCell),
            propertyChanged: (b, o, n) => ContentView.SwapChild((Element)b, o, n));

        public View View { get => (View)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { View }.Where(v => v != null));
    }

    /// <summary>
    /// Unlike Xamarin.Forms, this TextCell has no TextColor, DetailColor or Command.
    /// </summary>
    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell));
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
    }

    public class ImageCell : TextCell
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageCell));

        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, this MenuItem has no Clicked event, IsDestructive or icon, and nothing
    /// here runs its Command.
    /// </summary>
    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    }
}
