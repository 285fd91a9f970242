/*
 * XAML markup extension that returns the localized string for Text through L10n, using the locale
 * current when the markup is evaluated.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CommonServiceLocator;

namespace Scalable
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider) =>
            L10n.Localize(Text ?? null);
    }
}
