// Part of the Xamarin.Forms stand-in (no Xamarin.Forms type of its own): the list behind Children, GestureRecognizers,
// Spans, ContextActions...; an element put in it gets the owner as Parent, and loses it when taken out.
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
    internal class ElementList<T> : Collection<T>
    {
        private readonly Element owner;

        public ElementList(Element owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item as Element);
        }

        protected override void SetItem(int index, T item)
        {
            owner.Release(this[index] as Element);
            base.SetItem(index, item);
            owner.Adopt(item as Element);
        }

        protected override void RemoveItem(int index)
        {
            owner.Release(this[index] as Element);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) owner.Release(item as Element);
            base.ClearItems();
        }
    }
}
