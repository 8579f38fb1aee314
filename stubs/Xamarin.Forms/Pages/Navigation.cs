// Stands in for Xamarin.Forms.INavigation and the navigation a page exposes: pushes and pops go to the NavigationPage
// the page is in (or, from a container page, the one it shows); modal pages go to the application. Nothing is
// animated: each Task is complete when the page on top has changed.
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
    }

    internal sealed class NavigationProxy : INavigation
    {
        private readonly NavigableElement owner;

        public NavigationProxy(NavigableElement owner) => this.owner = owner;

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated) => Run(() => Stack().Push(page));

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated) => Run(() => Stack().Pop());

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated) => Run(() => Stack().PopToRoot());

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated) => Run(() => App().PushModal(page));

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated) => Run(() => App().PopModal());

        /// <summary>The NavigationPage the owner is in, else the one a container page (MainPage, Detail) shows.</summary>
        private NavigationPage Stack()
        {
            for (Element e = owner; e != null; e = e.Parent)
                if (e is NavigationPage navigationPage) return navigationPage;
            if (owner is Page page && page.VisiblePage?.Parent is NavigationPage shown) return shown;
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        private static Application App() =>
            Application.Current ?? throw new InvalidOperationException("There is no running Application for modal pages.");

        private static Task Run(Action action) => Run(() =>
        {
            action();
            return (Page)null;
        });

        private static Task<Page> Run(Func<Page> action)
        {
            try
            {
                return Task.FromResult(action());
            }
            catch (Exception ex)
            {
                return Task.FromException<Page>(ex);
            }
        }
    }
}
