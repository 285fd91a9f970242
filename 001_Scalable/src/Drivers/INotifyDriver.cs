/*
 * Raises events for HTTP client errors, carrying the exception, and for hub connection timeouts.
 */
using System;

namespace Scalable.Drivers
{
    public interface INotifyDriver
    {
        event Action<Exception> HttpClientError;
        event Action HubConnectionTimeout;
    }
}
