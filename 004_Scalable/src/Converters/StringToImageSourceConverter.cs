using Scalable.Providers;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Turns an image file name given in markup into a FileImageSource, the path taken through
    /// ImageProvider.
    /// </summary>
    public class StringToImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var path = ImageProvider.GetPath(value);
            return path == null ? null : (FileImageSource)ImageSource.FromFile(path);
        }
    }
}
