// Stands in for Xamarin.Forms.Style and Setter: a Style's setters give their values to the properties an element
// has not set itself.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public sealed class Style
    {
        public Style(Type targetType) => TargetType = targetType;

        public Type TargetType { get; }

        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void Apply(BindableObject target)
        {
            foreach (var setter in Setters)
            {
                if (setter.Property == null || target.IsSet(setter.Property)) continue;
                if (ValueConverter.TryConvert(setter.Value, setter.Property.ReturnType, out var value)) target.SetValue(setter.Property, value);
            }
        }
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }
}
