// Stands in for Xamarin.Forms.Element: the element tree (Parent, logical children, Id, StyleId) and name lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public abstract class Element : BindableObject
    {
        private Element parent;

        public Guid Id { get; } = Guid.NewGuid();

        public string StyleId { get; set; }

        public Element Parent
        {
            get => parent;
            set
            {
                if (ReferenceEquals(parent, value)) return;
                parent = value;
                if (value != null) SetInheritedBindingContext(value.BindingContext);
                OnPropertyChanged();
            }
        }

        /// <summary>The children that take this element's BindingContext (content, children, cells, spans...).</summary>
        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        internal override void PropagateBindingContext(object context)
        {
            foreach (var child in LogicalChildren.ToList())
                child?.SetInheritedBindingContext(context);
        }

        /// <summary>Finds a name in the nearest name scope (this element's, else its parents').</summary>
        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            // With no name scope up the tree this stub gives null; Xamarin.Forms throws
            // InvalidOperationException instead.
            return null;
        }

        /// <summary>Makes child a child of this element (or drops it when it leaves).</summary>
        internal void Adopt(Element child) { if (child != null) child.Parent = this; }

        internal void Release(Element child) { if (child != null && child.Parent == this) child.Parent = null; }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }
}

namespace Xamarin.Forms.Internals
{
    /// <summary>The names (x:Name) of one XAML file; the XAML loader registers them on the file's root.</summary>
    public sealed class NameScope
    {
        public static readonly BindableProperty NameScopeProperty =
            BindableProperty.CreateAttached("NameScope", typeof(NameScope), typeof(NameScope));

        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public static NameScope GetNameScope(BindableObject bindable) => (NameScope)bindable.GetValue(NameScopeProperty);

        public static void SetNameScope(BindableObject bindable, NameScope value) => bindable.SetValue(NameScopeProperty, value);

        public void RegisterName(string name, object scopedElement)
        {
            lock (names)
            {
                if (names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
                names[name] = scopedElement;
            }
        }

        public object FindByName(string name)
        {
            lock (names) return names.TryGetValue(name, out var value) ? value : null;
        }
    }
}
