/*
 * Supplies a base URI as a plain string through one Get call.
 */
namespace Scalable
{
    public interface IBaseUri
    {
        string Get();
    }
}
