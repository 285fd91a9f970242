/*
 * Caches one PropertyChangedEventArgs per property name in a thread-safe dictionary, so repeated
 * change notifications reuse one instance instead of allocating a new one each time.
 */
using System.Collections.Concurrent;
using System.ComponentModel;

namespace Scalable
{
    internal static class EventArgsFactory
    {
        private static ConcurrentDictionary<string, PropertyChangedEventArgs> propertyChangedEventArgsDictionary = new ConcurrentDictionary<string, PropertyChangedEventArgs>();

        public static PropertyChangedEventArgs GetPropertyChangedEventArgs(string propertyName)
        {
            // Under contention GetOrAdd may run the factory more than once, but only one instance
            // is stored and returned afterwards.
            return propertyChangedEventArgsDictionary.GetOrAdd(propertyName, name => new PropertyChangedEventArgs(name));
        }
    }
}
