// Stands in for Xamarin.Forms.ContentView and Frame: a view with one Content view.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    /// <summary>
    /// Unlike Xamarin.Forms' ContentView, which is a TemplatedView, this one derives straight from
    /// Layout, so it has no ControlTemplate.
    /// </summary>
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
            propertyChanged: (b, o, n) => SwapChild((Element)b, o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content }.Where(c => c != null));

        /// <summary>The old single child leaves owner, the new one joins it.</summary>
        internal static void SwapChild(Element owner, object oldChild, object newChild)
        {
            owner.Release(oldChild as Element);
            owner.Adopt(newChild as Element);
        }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }
}
