/*
 * Maps a ConnectionStatus to localized error text, using one table for the local network and
 * another for the cloud.
 */
using Scalable.Resx;

namespace Scalable
{
    public static class ConnectionStatusExtension
    {
        /// <summary>
        /// The isIntranet flag chooses the table; the status then picks the text within that table.
        /// </summary>
        public static string ToErrorMessage(this ConnectionStatus status, bool isIntranet)
        {
            if (isIntranet)
                return GetLocalMessage(status);

            return GetCloudMessage(status);
        }

        /// <summary>
        /// ServerError has no case here, so on the local network it falls through to the
        /// login-error text.
        /// </summary>
        static string GetLocalMessage(ConnectionStatus status)
        {
            switch (status)
            {
                case ConnectionStatus.NotConnect:
                    return AppResources.ControllerConnectionError;

                case ConnectionStatus.LoginFailure:
                    return AppResources.ControllerLoginError;

                case ConnectionStatus.NotFound:
                    return AppResources.ControllerNotFoundMessage;

                default:
                    return AppResources.ControllerLoginError;
            }
        }

        /// <summary>
        /// On the cloud, NotFound shares the controller-not-found text with the local table,
        /// ServerError has a message of its own, and any status not listed falls back to the
        /// controller login-error text, just as it does locally.
        /// </summary>
        static string GetCloudMessage(ConnectionStatus status)
        {
            switch (status)
            {
                case ConnectionStatus.NotConnect:
                    return AppResources.CloudConnectionError;

                case ConnectionStatus.LoginFailure:
                    return AppResources.CloudLoginError;

                case ConnectionStatus.NotFound:
                    return AppResources.ControllerNotFoundMessage;

                case ConnectionStatus.ServerError:
                    return AppResources.CloudControllerConnectionError;

                default:
                    return AppResources.ControllerLoginError;
            }
        }
    }
}
