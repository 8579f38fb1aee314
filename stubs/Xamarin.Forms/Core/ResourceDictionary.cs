// Stands in for Xamarin.Forms.ResourceDictionary: values by key (App.xaml's colours, strings, styles, the Locator).
// A style without x:Key is kept under its target type's full name.
using System.Collections;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public class ResourceDictionary : IDictionary<string, object>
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
            set { lock (values) values[index] = value; }
        }

        public ICollection<string> Keys { get { lock (values) return new List<string>(values.Keys); } }
        public ICollection<object> Values { get { lock (values) return new List<object>(values.Values); } }
        public int Count { get { lock (values) return values.Count; } }
        public bool IsReadOnly => false;

        public void Add(string key, object value)
        {
            lock (values) values.Add(key, value);
        }

        /// <summary>An implicit style (no x:Key).</summary>
        public void Add(Style implicitStyle) => Add(implicitStyle.TargetType.FullName, implicitStyle);

        public bool ContainsKey(string key)
        {
            lock (values) return values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            lock (values) return values.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            lock (values) return values.TryGetValue(key, out value);
        }

        public void Clear()
        {
            lock (values) values.Clear();
        }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            lock (values) return ((ICollection<KeyValuePair<string, object>>)values).Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            lock (values) ((ICollection<KeyValuePair<string, object>>)values).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            lock (values) return ((ICollection<KeyValuePair<string, object>>)values).Remove(item);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            lock (values) return new List<KeyValuePair<string, object>>(values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
