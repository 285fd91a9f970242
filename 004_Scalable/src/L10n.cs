/*
 * Localizes resource strings for the locale reported by the platform ILocalizer, which is resolved
 * through the service locator on each call.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;

using CommonServiceLocator;

namespace Scalable
{
    public class L10n
    {
        public static void SetLocale()
        {
            var localizer = ServiceLocator.Current.GetInstance<ILocalizer>();

            localizer.SetLocale();
        }

        public static string Locale()
        {
            var localizer = ServiceLocator.Current.GetInstance<ILocalizer>();

            return localizer.GetCurrent();
        }

        public static string Localize(string key) => Localize(key, key);

        /// <summary>
        /// Each call builds a ResourceManager over the AppResources resources in this assembly and
        /// looks up the key for the current locale; ResourceManager returns null for a key it
        /// cannot find.
        /// </summary>
        public static string Localize(string key, string comment)
        {
            var localeCode = Locale();
            var manager = new ResourceManager("Scalable.Resx.AppResources",
                typeof(L10n).GetTypeInfo().Assembly);
            CultureInfo culture;
            try
            {
                culture = new CultureInfo(localeCode);
            }
            catch
            {
                // A locale code that CultureInfo rejects is retried without its last "-" part, so
                // "xx-YY" becomes "xx".
                culture = new CultureInfo(localeCode.Remove(localeCode.LastIndexOf("-")));
            }

            return manager.GetString(key, culture);
        }
    }
}
