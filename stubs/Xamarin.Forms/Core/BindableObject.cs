// Stands in for Xamarin.Forms.BindableObject and BindableObjectExtensions: per-instance values of bindable
// properties, change callbacks and events, bindings, and the BindingContext inherited down the element tree.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

        private readonly object gate = new object();
        private readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        private readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression>();
        private object inheritedContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            lock (gate)
            {
                if (values.TryGetValue(property, out var value)) return value;
                if (property == BindingContextProperty) return inheritedContext;
                if (property.DefaultValueCreator == null) return property.DefaultValue;
                value = property.DefaultValueCreator(this);
                // Storing the created default here makes IsSet report true afterwards in this
                // stub; in Xamarin.Forms a value made by the default value creator still counts as
                // not set.
                values[property] = value;
                return value;
            }
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false);

        public bool IsSet(BindableProperty property)
        {
            lock (gate) return values.ContainsKey(property);
        }

        /// <summary>Stores a value; fromBinding = the value comes from a binding (it is not pushed back to the source).</summary>
        internal void SetValueCore(BindableProperty property, object value, bool fromBinding)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);
            object old;
            lock (gate)
            {
                old = GetValue(property);
                if (Equals(old, value))
                {
                    values[property] = value;
                    return;
                }
            }
            lock (gate) values[property] = value;
            Changed(property, old, value);
            if (!fromBinding) GetBindingExpression(property)?.TargetChanged();
        }

        private void Changed(BindableProperty property, object old, object value)
        {
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
            if (property == BindingContextProperty) BindingContextDidChange();
        }

        /// <summary>The context a parent gives to a child that has none of its own.</summary>
        internal void SetInheritedBindingContext(object context)
        {
            bool own;
            object old;
            lock (gate)
            {
                own = values.ContainsKey(BindingContextProperty);
                old = inheritedContext;
                inheritedContext = context;
            }
            // A binding on BindingContext itself reads the inherited context.
            GetBindingExpression(BindingContextProperty)?.Apply(context);
            if (own || ReferenceEquals(old, context)) return;
            OnPropertyChanged(nameof(BindingContext));
            BindingContextDidChange();
        }

        private void BindingContextDidChange()
        {
            object context = BindingContext;
            foreach (var binding in Bindings())
                if (binding.Property != BindingContextProperty) binding.Apply(context);
            PropagateBindingContext(context);
        }

        internal virtual void PropagateBindingContext(object context)
        {
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var expression = new BindingExpression(this, targetProperty, binding);
            BindingExpression old;
            lock (gate)
            {
                bindings.TryGetValue(targetProperty, out old);
                bindings[targetProperty] = expression;
            }
            old?.Unapply();
            object context;
            lock (gate) context = targetProperty == BindingContextProperty ? inheritedContext : GetValue(BindingContextProperty);
            expression.Apply(context);
        }

        internal BindingExpression GetBindingExpression(BindableProperty property)
        {
            lock (gate) return bindings.TryGetValue(property, out var b) ? b : null;
        }

        private List<BindingExpression> Bindings()
        {
            lock (gate) return bindings.Values.ToList();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path) =>
            self.SetBinding(targetProperty, new Binding(path));
    }
}
