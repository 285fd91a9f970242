/*
 * Connection outcomes; None is 0, the default of an unset value.
 */
namespace Scalable
{
    public enum ConnectionStatus
    {
        None,
        Connect,
        NotConnect,
        LoginFailure,
        ServerError,
        NotFound
    }
}
