// Stands in for Xamarin.Forms.MasterDetailPage: a menu page (Master) beside the page shown (Detail).
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage), false);

        private Page master;
        private Page detail;

        public Page Master
        {
            get => master;
            // Any page is taken here, null included, while Xamarin.Forms throws for a null page or
            // for a Master without a Title.
            set => Application.Navigate(() => master = Swap(master, value));
        }

        public Page Detail
        {
            get => detail;
            set => Application.Navigate(() => detail = Swap(detail, value));
        }

        /// <summary>Whether the menu (Master) is open.</summary>
        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }

        internal override Page VisiblePage => detail?.VisiblePage ?? this;

        internal override IEnumerable<Element> LogicalChildren => new[] { master, detail }.Where(p => p != null);

        private Page Swap(Page old, Page value)
        {
            Release(old);
            Adopt(value);
            return value;
        }
    }
}
