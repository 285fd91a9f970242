/*
 * XAML markup extension that turns a resource id into an image loaded from embedded resources.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable
{
    [ContentProperty("Source")]
    public class ResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing Source yields null rather than an image source.
            if (Source == null)
                return null;

            return ImageSource.FromResource(Source);
        }
    }
}
