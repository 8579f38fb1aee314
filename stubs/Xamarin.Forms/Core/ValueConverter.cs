// Stands in for the value conversions Xamarin.Forms does when it sets a property from a binding or from XAML text
// (its type converters): to string, implicit operators, enums, numbers, and the text forms of Color, Thickness,
// LayoutOptions, GridLength, Rectangle, Font, named font sizes, Keyboard and Button.ContentLayout.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    internal static class ValueConverter
    {
        /// <summary>Converts value to type; false when it can't (the caller then leaves the property unset).</summary>
        public static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                if (type.IsValueType && target == type) result = Activator.CreateInstance(type);
                return true;
            }
            if (type.IsInstanceOfType(value) || target.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            try
            {
                if (target == typeof(string))
                {
                    result = value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
                    return true;
                }
                if (value is string text && TryParse(text.Trim(), target, out result)) return true;
                var op = FindImplicit(target, value.GetType());
                if (op != null)
                {
                    result = op.Invoke(null, new[] { value });
                    return true;
                }
                if (target.IsEnum && value is IConvertible)
                {
                    result = Enum.ToObject(target, value);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    result = System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                    return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
            }
            result = null;
            return false;
        }

        private static bool TryParse(string text, Type type, out object result)
        {
            result = null;
            var inv = CultureInfo.InvariantCulture;
            if (type.IsEnum)
            {
                result = Enum.Parse(type, text.Replace(" ", ""), true);
                return true;
            }
            // Any double written as a NamedSize name ("Large") becomes a Label font size here.
            // Xamarin.Forms converts named sizes only through FontSizeConverter, and sizes them
            // for the type of element being set.
            if (type == typeof(double) && !double.TryParse(text, NumberStyles.Float, inv, out _) &&
                Enum.TryParse(text, true, out NamedSize size))
            {
                result = Device.GetNamedSize(size, typeof(Label));
                return true;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                result = System.Convert.ChangeType(text, type, inv);
                return true;
            }
            if (type == typeof(Uri))
            {
                result = new Uri(text, UriKind.RelativeOrAbsolute);
                return true;
            }
            double[] numbers = text.Split(',').Select(n => double.TryParse(n, NumberStyles.Float, inv, out var d) ? d : double.NaN).ToArray();
            bool allNumbers = numbers.All(n => !double.IsNaN(n));
            if (type == typeof(Color))
            {
                result = text.StartsWith("#") ? Color.FromHex(text) : NamedMember(type, text);
                return result != null;
            }
            if (type == typeof(Thickness) && allNumbers)
            {
                // Two numbers ("10,20") fail to convert here, while Xamarin.Forms'
                // ThicknessTypeConverter reads them as horizontal and vertical sizes.
                switch (numbers.Length)
                {
                    case 1: result = new Thickness(numbers[0]); return true;
                    case 4: result = new Thickness(numbers[0], numbers[1], numbers[2], numbers[3]); return true;
                }
                return false;
            }
            if (type == typeof(Rectangle) && allNumbers && numbers.Length == 4)
            {
                result = new Rectangle(numbers[0], numbers[1], numbers[2], numbers[3]);
                return true;
            }
            if (type == typeof(GridLength))
            {
                if (text.EndsWith("*"))
                {
                    string factor = text.TrimEnd('*');
                    result = new GridLength(factor.Length == 0 ? 1 : double.Parse(factor, inv), GridUnitType.Star);
                    return true;
                }
                if (allNumbers && numbers.Length == 1)
                {
                    result = new GridLength(numbers[0]);
                    return true;
                }
            }
            if (type == typeof(Button.ButtonContentLayout))
            {
                var pieces = text.Split(',');
                result = new Button.ButtonContentLayout(
                    (Button.ButtonContentLayout.ImagePosition)Enum.Parse(typeof(Button.ButtonContentLayout.ImagePosition), pieces[0].Trim(), true),
                    double.Parse(pieces[1], inv));
                return true;
            }
            if (type == typeof(Font))
            {
                result = new Font(text);
                return true;
            }
            result = NamedMember(type, text); // LayoutOptions.Center, GridLength.Auto, Keyboard.Email...
            return result != null;
        }

        private static object NamedMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase;
            var field = type.GetField(name, flags);
            if (field != null && type.IsAssignableFrom(field.FieldType)) return field.GetValue(null);
            var property = type.GetProperty(name, flags);
            if (property != null && type.IsAssignableFrom(property.PropertyType)) return property.GetValue(null);
            return null;
        }

        private static MethodInfo FindImplicit(Type target, Type source)
        {
            foreach (var t in new[] { target, source })
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name != "op_Implicit" || !target.IsAssignableFrom(m.ReturnType)) continue;
                    var p = m.GetParameters();
                    if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(source)) return m;
                }
            return null;
        }
    }
}
