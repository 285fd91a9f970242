// Stand-in for FFImageLoading's ITransformation: a change applied to an image once loaded.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
