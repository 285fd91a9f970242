/*
 * Static logging facade that forwards every Trace, Debug, Info, Warn, Error and Fatal call to one
 * ILogService taken from CommonServiceLocator. Each level has overloads for a plain message, a
 * format string with arguments, an Exception and an AggregateException, each passed to the service
 * unchanged. Each call goes through '?.', so calls are dropped when the service reference is null.
 */
using CommonServiceLocator;

namespace Scalable.Logs
{
    public sealed class Log
    {
        #region private property

        /// <summary>
        /// Resolved once by the static initializer on first use of Log, so the locator must be
        /// configured before then. Later changes to the locator are not seen. If resolution throws,
        /// it surfaces as a TypeInitializationException, and Log stays unusable for the rest of the
        /// process.
        /// </summary>
        static ILogService logger = ServiceLocator.Current.GetInstance<ILogService>();

        #endregion

        #region ctor

        /// <summary>
        /// The private constructor blocks instances, since every member is static.
        /// </summary>
        private Log() { }

        #endregion

        #region method

        public static void Trace(string message)
        {
            logger?.Trace(message);
        }

        /// <summary>
        /// args is passed on as a single array, not expanded again.
        /// </summary>
        public static void Trace(string message, params object[] args)
        {
            logger?.Trace(message, args);
        }

        public static void Trace(System.Exception exception)
        {
            logger?.Trace(exception);
        }

        /// <summary>
        /// Chosen over the Exception overload when the argument's compile-time type is
        /// AggregateException. The same rule holds for each level below.
        /// </summary>
        public static void Trace(System.AggregateException exception)
        {
            logger?.Trace(exception);
        }

        public static void Debug(string message)
        {
            logger?.Debug(message);
        }

        public static void Debug(string message, params object[] args)
        {
            logger?.Debug(message, args);
        }

        public static void Debug(System.Exception exception)
        {
            logger?.Debug(exception);
        }

        public static void Debug(System.AggregateException exception)
        {
            logger?.Debug(exception);
        }

        public static void Info(string message)
        {
            logger?.Info(message);
        }

        public static void Info(string message, params object[] args)
        {
            logger?.Info(message, args);
        }

        public static void Info(System.Exception exception)
        {
            logger?.Info(exception);
        }

        public static void Info(System.AggregateException exception)
        {
            logger?.Info(exception);
        }

        public static void Warn(string message)
        {
            logger?.Warn(message);
        }

        public static void Warn(string message, params object[] args)
        {
            logger?.Warn(message, args);
        }

        public static void Warn(System.Exception exception)
        {
            logger?.Warn(exception);
        }

        public static void Warn(System.AggregateException exception)
        {
            logger?.Warn(exception);
        }

        public static void Error(string message)
        {
            logger?.Error(message);
        }

        public static void Error(string message, params object[] args)
        {
            logger?.Error(message, args);
        }

        public static void Error(System.Exception exception)
        {
            logger?.Error(exception);
        }

        public static void Error(System.AggregateException exception)
        {
            logger?.Error(exception);
        }

        public static void Fatal(string message)
        {
            logger?.Fatal(message);
        }

        public static void Fatal(string message, params object[] args)
        {
            logger?.Fatal(message, args);
        }

        public static void Fatal(System.Exception exception)
        {
            logger?.Fatal(exception);
        }

        public static void Fatal(System.AggregateException exception)
        {
            logger?.Fatal(exception);
        }

        #endregion
    }
}
