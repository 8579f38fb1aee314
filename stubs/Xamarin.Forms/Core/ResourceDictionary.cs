// Stands in for Xamarin.Forms.ResourceDictionary: values by key (App.xaml's colours, strings, styles, the Locator).
// A style without x:Key is kept under its target type's full name.
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public class ResourceDictionary
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string index]
        {
            get
            {
                lock (values)
                {
                    if (values.TryGetValue(index, out var value)) return value;
                }
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
        }

        public void Add(string key, object value)
        {
            lock (values) values.Add(key, value);
        }

        /// <summary>An implicit style (no x:Key).</summary>
        public void Add(Style implicitStyle) => Add(implicitStyle.TargetType.FullName, implicitStyle);

        public bool TryGetValue(string key, out object value)
        {
            lock (values) return values.TryGetValue(key, out value);
        }
    }
}
