// Stands in for the binding engine of Xamarin.Forms: applies a Binding to a target property, follows the dotted path
// through INotifyPropertyChanged, and writes back to the source for TwoWay / OneWayToSource.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    internal sealed class BindingExpression
    {
        private readonly BindableObject target;
        private readonly object gate = new object();
        private readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> subscriptions =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        private readonly string[] parts;
        private object root;
        private object leafOwner;
        private PropertyInfo leafProperty;

        internal BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
        {
            this.target = target;
            Property = property;
            Binding = binding;
            string path = (binding as Binding)?.Path?.Trim();
            parts = string.IsNullOrEmpty(path) || path == "." ? new string[0] : path.Split('.');
        }

        internal BindableProperty Property { get; }
        internal BindingBase Binding { get; }

        private BindingMode Mode => Binding.Mode == BindingMode.Default ? Property.DefaultBindingMode : Binding.Mode;

        /// <summary>(Re)binds to a new context; the binding's own Source wins over it.</summary>
        internal void Apply(object context)
        {
            lock (gate) root = (Binding as Binding)?.Source ?? context;
            Refresh(true);
        }

        internal void Unapply()
        {
            lock (gate)
            {
                Unsubscribe();
                root = leafOwner = null;
                leafProperty = null;
            }
        }

        /// <summary>Walks the path from the root, subscribing to each object on it, and pushes the value to the target.</summary>
        private void Refresh(bool initial)
        {
            var mode = Mode;
            object current;
            lock (gate)
            {
                Unsubscribe();
                leafOwner = null;
                leafProperty = null;
                current = root;
                if (current == null) return;
                for (int i = 0; i < parts.Length && current != null; i++)
                {
                    string part = parts[i].Trim();
                    if (current is INotifyPropertyChanged notifier) Subscribe(notifier, part);
                    // Each path part is matched only as a plain property name, so an indexer step
                    // such as Items[0], which Xamarin.Forms resolves, finds no property in this
                    // stub.
                    var property = FindProperty(current.GetType(), part);
                    if (property == null) return; // camino que no existe: el destino no cambia
                    if (i == parts.Length - 1)
                    {
                        leafOwner = current;
                        leafProperty = property;
                    }
                    current = property.GetValue(current);
                }
            }
            if (mode == BindingMode.OneWayToSource)
            {
                if (initial) TargetChanged();
                return;
            }
            SetTarget(current);
        }

        private void SetTarget(object value)
        {
            if (Binding.StringFormat != null) value = string.Format(CultureInfo.CurrentCulture, Binding.StringFormat, value);
            if (value == null && Property.ReturnType.IsValueType) value = Property.DefaultValue;
            if (ValueConverter.TryConvert(value, Property.ReturnType, out var converted))
                target.SetValueCore(Property, converted, true);
        }

        /// <summary>The target property was set by code or by the user: write it back to the source when the mode says so.</summary>
        internal void TargetChanged()
        {
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) return;
            object owner;
            PropertyInfo property;
            lock (gate)
            {
                owner = leafOwner;
                property = leafProperty;
            }
            if (owner == null || property?.GetSetMethod() == null) return;
            object value = target.GetValue(Property);
            if (ValueConverter.TryConvert(value, property.PropertyType, out var converted)) property.SetValue(owner, converted);
        }

        private void Subscribe(INotifyPropertyChanged notifier, string part)
        {
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part) Refresh(false);
            };
            notifier.PropertyChanged += handler;
            subscriptions.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(notifier, handler));
        }

        private void Unsubscribe()
        {
            foreach (var s in subscriptions) s.Key.PropertyChanged -= s.Value;
            subscriptions.Clear();
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0) return property;
            }
            return null;
        }
    }
}
