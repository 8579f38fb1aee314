// Stands in for Xamarin.Forms.NavigableElement, VisualElement, View, IAnimatable and FocusEventArgs: the properties
// every view has (visibility, size requests, colours, options, margin), styles, behaviors, gestures and focus.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public interface IAnimatable
    {
    }

    public class NavigableElement : Element
    {
        /// <summary>
        /// A new Style is applied over the old one without removing the old setters, unlike
        /// Xamarin.Forms, which unapplies the previous style first.
        /// </summary>
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement),
            propertyChanged: (b, o, n) => ((Style)n)?.Apply(b));

        private INavigation navigation;

        public INavigation Navigation => navigation ?? (navigation = new NavigationProxy(this));

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);

        private static readonly object focusGate = new object();
        private static VisualElement focusedElement;
        private ResourceDictionary resources;
        private IList<Behavior> behaviors;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set => resources = value;
        }

        /// <summary>The behaviors attached to this element (attached on Add).</summary>
        public IList<Behavior> Behaviors => behaviors ?? (behaviors = new BehaviorList(this));

        /// <summary>Gives this element the focus (the one that had it loses it): raises Unfocused there and Focused here.</summary>
        public bool Focus()
        {
            // Always returns true and keeps one focused element for the whole process.
            // Xamarin.Forms passes the request to the platform and returns false when nothing
            // handles it.
            VisualElement previous;
            lock (focusGate)
            {
                previous = focusedElement;
                if (previous == this) return true;
                focusedElement = this;
            }
            previous?.LoseFocus();
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        private void LoseFocus()
        {
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        private sealed class BehaviorList : System.Collections.ObjectModel.Collection<Behavior>
        {
            private readonly VisualElement owner;

            public BehaviorList(VisualElement owner) => this.owner = owner;

            /// <summary>
            /// Only insertion is overridden, so removing or clearing a behavior never detaches it
            /// here, whereas Xamarin.Forms calls DetachFrom on removal.
            /// </summary>
            protected override void InsertItem(int index, Behavior item)
            {
                base.InsertItem(index, item);
                item.AttachTo(owner);
            }
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        private readonly ElementList<IGestureRecognizer> gestureRecognizers;

        public View()
        {
            gestureRecognizers = new ElementList<IGestureRecognizer>(this);
        }

        /// <summary>The gestures a user's tap runs (see StandIn.User.Tap).</summary>
        public IList<IGestureRecognizer> GestureRecognizers => gestureRecognizers;

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => gestureRecognizers.OfType<Element>();
    }
}
