// Stand-in for Prism's navigation parameters: named values handed to the page navigated to.
using System.Collections;
using System.Collections.Generic;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        int Count { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>
        /// False when the key is missing or its value is not a T (a null value is not a T).
        /// </summary>
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Throws KeyNotFoundException for a missing key.
        /// </summary>
        public object this[string key]
        {
            get
            {
                foreach (var entry in entries)
                {
                    if (entry.Key == key)
                    {
                        return entry.Value;
                    }
                }
                throw new KeyNotFoundException(key);
            }
        }

        public int Count => entries.Count;

        public void Add(string key, object value)
        {
            entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return entries.Exists(entry => entry.Key == key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in entries)
            {
                if (entry.Key == key)
                {
                    if (entry.Value is T found)
                    {
                        value = found;
                        return true;
                    }
                    break;
                }
            }
            value = default(T);
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
