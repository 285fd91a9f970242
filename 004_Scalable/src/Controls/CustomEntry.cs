using Xamarin.Forms;

namespace Scalable.Controls
{
    /// <summary>
    /// An Entry of the app's own type; it adds nothing to Entry.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
