// Stands in for Xamarin.Forms.Application: the running app (Current), its MainPage and modal pages, its Resources
// and its lifecycle. Every change of the page the user sees goes through Navigate, which calls OnDisappearing on the
// page that leaves, OnAppearing on the one that shows, and records it (StandIn.Phone, kind "page").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.StandIn;

// The Android stand-in (assembly "Android": FormsAppCompatActivity.LoadApplication) starts the app with SendStart.
[assembly: InternalsVisibleTo("Android")]

namespace Xamarin.Forms
{
    public class Application : Element
    {
        /// <summary>Guards every navigation stack (the app navigates from thread-pool continuations).</summary>
        internal static readonly object NavigationGate = new object();

        private static Application current;
        private readonly List<Page> modalStack = new List<Page>();
        private Page mainPage;
        private ResourceDictionary resources;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get => current;
            set => current = value;
        }

        public Page MainPage
        {
            get => mainPage;
            set => Navigate(() =>
            {
                // the modal pages belong to the old root's navigation: a new root starts without them
                modalStack.ForEach(Release);
                modalStack.Clear();
                Release(mainPage);
                mainPage = value;
                Adopt(value);
                return value;
            });
        }

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set => resources = value;
        }

        /// <summary>The page the user sees: the top modal page, else MainPage (inside its containers).</summary>
        internal Page VisiblePage
        {
            get
            {
                lock (NavigationGate) return (modalStack.LastOrDefault() ?? mainPage)?.VisiblePage;
            }
        }

        internal override IEnumerable<Element> LogicalChildren
        {
            get { lock (NavigationGate) return new[] { mainPage }.Where(p => p != null).Concat(modalStack).ToList(); }
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>The host started the app.</summary>
        internal void SendStart() => OnStart();

        internal void PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            Navigate(() =>
            {
                modalStack.Add(page);
                Adopt(page);
                return page;
            });
        }

        internal Page PopModal() => (Page)Navigate(() =>
        {
            if (modalStack.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var top = modalStack[modalStack.Count - 1];
            modalStack.RemoveAt(modalStack.Count - 1);
            Release(top);
            return top;
        });

        /// <summary>Runs a change of the navigation state; if the page seen changed, the old one disappears and the new one appears.</summary>
        internal static object Navigate(Func<object> change)
        {
            Page before, after;
            object result;
            lock (NavigationGate)
            {
                before = current?.VisiblePage;
                result = change();
                after = current?.VisiblePage;
            }
            if (!ReferenceEquals(before, after))
            {
                before?.SendDisappearing();
                if (after != null)
                {
                    Phone.Record(Phone.Page, after.GetType().Name);
                    after.SendAppearing();
                }
            }
            return result;
        }
    }
}
