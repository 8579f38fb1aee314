// Part of the Xamarin.Forms stand-in (no Xamarin.Forms type of its own): the list behind Children, GestureRecognizers,
// Spans, ContextActions...; an element put in it gets the owner as Parent, and loses it when taken out.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
    internal class ElementList<T> : Collection<T>
    {
        private readonly Element owner;
        private readonly Action changed;

        public ElementList(Element owner, Action changed = null)
        {
            this.owner = owner;
            this.changed = changed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item as Element);
            changed?.Invoke();
        }

        protected override void SetItem(int index, T item)
        {
            owner.Release(this[index] as Element);
            base.SetItem(index, item);
            owner.Adopt(item as Element);
            changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            owner.Release(this[index] as Element);
            base.RemoveItem(index);
            changed?.Invoke();
        }

        protected override void ClearItems()
        {
            foreach (var item in this) owner.Release(item as Element);
            base.ClearItems();
            changed?.Invoke();
        }
    }
}
