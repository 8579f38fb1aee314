// Stands in for Xamarin.Forms.BindableProperty: the description of a property whose value a BindableObject stores.
using System;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        private BindableProperty(string propertyName, Type returnType, object defaultValue, BindingMode defaultBindingMode,
            BindingPropertyChangedDelegate propertyChanged, CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator)
        {
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            ReturnType = returnType ?? throw new ArgumentNullException(nameof(returnType));
            // Un tipo por valor sin valor por defecto arranca en default(T), como un campo.
            DefaultValue = defaultValue == null && returnType.IsValueType ? Activator.CreateInstance(returnType) : defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            PropertyChanged = propertyChanged;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }

        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        /// <summary>
        /// This stub ignores declaringType and gives the property no DeclaringType, while
        /// Xamarin.Forms keeps it as DeclaringType.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindingPropertyChangedDelegate propertyChanged = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            new BindableProperty(propertyName, returnType, defaultValue, defaultBindingMode, propertyChanged, coerceValue, defaultValueCreator);

        /// <summary>An attached property (Grid.Row, AbsoluteLayout.LayoutBounds...): set on any BindableObject.</summary>
        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingPropertyChangedDelegate propertyChanged = null) =>
            new BindableProperty(propertyName, returnType, defaultValue, BindingMode.OneWay, propertyChanged, null, null);
    }
}
