// Stands in for Xamarin.Forms.Layout, Layout<T>, StackLayout and ScrollView: views that hold other views.
// Children and Content keep the tree (Parent set, BindingContext inherited); nothing is measured or drawn.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        /// <summary>
        /// Adding or removing through this list only sets or clears Parent, whereas Xamarin.Forms'
        /// Layout&lt;T&gt; also calls OnAdded or OnRemoved and raises ChildAdded or ChildRemoved.
        /// </summary>
        internal ElementList<T> InternalChildren;

        protected Layout()
        {
            InternalChildren = new ElementList<T>(this);
        }

        public IList<T> Children => InternalChildren;

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(InternalChildren);
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
            propertyChanged: (b, o, n) => ContentView.SwapChild((Element)b, o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content }.Where(c => c != null));
    }
}
