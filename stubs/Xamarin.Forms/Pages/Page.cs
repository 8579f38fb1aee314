// Stands in for Xamarin.Forms.Page and ContentPage: a screen. OnAppearing/OnDisappearing run when it
// becomes / stops being the page the user sees; DisplayAlert is the phone's dialog (recorded by StandIn.Phone).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.StandIn;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FileImageSource), typeof(Page));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }

        /// <summary>Shows an alert with one button; completes when the user closes it.</summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Phone.Record(Phone.Alert, title, message);
            return Task.CompletedTask;
        }

        /// <summary>Shows an alert with two buttons; true when the user presses accept.</summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Phone.Record(Phone.Alert, title, message);
            return Task.FromResult(Phone.NextAnswer() == accept);
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        internal void SendAppearing() => OnAppearing();

        internal void SendDisappearing() => OnDisappearing();

        /// <summary>The page the user sees when this one is on screen (a container's current page).</summary>
        internal virtual Page VisiblePage => this;
    }

    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) => ContentView.SwapChild((Element)b, o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content }.Where(c => c != null));
    }
}
