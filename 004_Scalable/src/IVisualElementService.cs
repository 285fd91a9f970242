/*
 * Holds a Page that callers can both read and replace.
 */
using Xamarin.Forms;

namespace Scalable
{
    public interface IVisualElementService
    {
        Page Page { get; set; }
    }
}
