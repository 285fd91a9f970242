/*
 * Lists return key kinds; None is zero and is the default value.
 */
namespace Scalable.Controls
{
    public enum ReturnKeyTypes
    {
        None = 0,
        Go,
        Next,
        Search,
        Send,
        Done
    }
}
