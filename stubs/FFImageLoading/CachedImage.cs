// Stand-in for FFImageLoading's CachedImage: a Xamarin.Forms Image (Source, Aspect and measuring
// are Image's) that keeps the transformations set on it.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        /// <summary>
        /// Null for none.
        /// </summary>
        public List<ITransformation> Transformations { get; set; }
    }
}
