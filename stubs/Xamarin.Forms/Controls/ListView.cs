// Stands in for Xamarin.Forms.ItemsView<T>, ListView, ItemTappedEventArgs and SelectedItemChangedEventArgs:
// a list shows one cell per item of ItemsSource, made from ItemTemplate with the item as its BindingContext.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>),
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>),
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).RealizeItems());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldNotifier) oldNotifier.CollectionChanged -= OnCollectionChanged;
            if (newSource is INotifyCollectionChanged newNotifier) newNotifier.CollectionChanged += OnCollectionChanged;
            RealizeItems();
        }

        /// <summary>
        /// Any change to the collection, even a single Add, rebuilds every cell in this stub;
        /// Xamarin.Forms updates only the cells that the change touches.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RealizeItems();

        /// <summary>Makes the visuals for the current items again.</summary>
        internal abstract void RealizeItems();
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) => Item = item;

        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) => SelectedItem = selectedItem;

        public object SelectedItem { get; }
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n)));
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView));
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView),
            propertyChanged: (b, o, n) => ContentView.SwapChild((Element)b, o, n));

        private readonly object cellsGate = new object();
        private List<Cell> cells = new List<Cell>();

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        /// <summary>The cells shown now, one per item (part of the stand-in: what the user sees in the list).</summary>
        public IReadOnlyList<Cell> Cells
        {
            get { lock (cellsGate) return cells.ToList(); }
        }

        /// <summary>Makes one cell per item from ItemTemplate.</summary>
        internal override void RealizeItems()
        {
            var template = ItemTemplate;
            var made = new List<Cell>();
            foreach (var item in ItemsSource?.Cast<object>().ToList() ?? new List<object>())
            {
                // With no ItemTemplate this stub makes no cells at all, unlike Xamarin.Forms,
                // which shows each item in a TextCell holding the item's ToString().
                var cell = template?.CreateContent() as Cell;
                if (cell == null) continue;
                cell.BindingContext = item;
                made.Add(cell);
            }
            List<Cell> old;
            lock (cellsGate)
            {
                old = cells;
                cells = made;
            }
            foreach (var cell in old) Release(cell);
            foreach (var cell in made) Adopt(cell);
        }

        /// <summary>The user tapped the row of item: it becomes the selection (unless SelectionMode is None), then ItemTapped.</summary>
        internal void NotifyRowTapped(object item)
        {
            if (SelectionMode != ListViewSelectionMode.None) SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        internal override IEnumerable<Element> LogicalChildren =>
            base.LogicalChildren.Concat(new[] { Header as Element }.Where(h => h != null)).Concat(Cells);
    }
}
