// Stands in for Xamarin.Forms.NavigationPage: a stack of pages; the top one is the page shown.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class NavigationPage : Page
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage));
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage),
            propertyChanged: (b, o, n) => { if (b is Element e) ContentView.SwapChild(e, o, n); });

        private readonly List<Page> stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root) => Push(root);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public Page CurrentPage
        {
            get { lock (Application.NavigationGate) return stack.LastOrDefault(); }
        }

        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);

        internal override Page VisiblePage => CurrentPage?.VisiblePage ?? this;

        internal override IEnumerable<Element> LogicalChildren
        {
            get { lock (Application.NavigationGate) return stack.ToList(); }
        }

        /// <summary>
        /// Push, Pop and PopToRoot are internal and synchronous in this stub; Xamarin.Forms offers
        /// them as the public PushAsync, PopAsync and PopToRootAsync, which return Tasks.
        /// </summary>
        internal void Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            Application.Navigate(() =>
            {
                if (stack.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack");
                stack.Add(page);
                Adopt(page);
                return page;
            });
        }

        /// <summary>Takes the top page off (the root stays); null when only the root is left.</summary>
        internal Page Pop() => (Page)Application.Navigate(() =>
        {
            if (stack.Count < 2) return null;
            var top = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            Release(top);
            return top;
        });

        internal void PopToRoot() => Application.Navigate(() =>
        {
            while (stack.Count > 1)
            {
                Release(stack[stack.Count - 1]);
                stack.RemoveAt(stack.Count - 1);
            }
            return null;
        });
    }
}
