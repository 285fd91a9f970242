// The platform code that the phone's host project would hand in, written for this machine.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Prism;
using Prism.Ioc;
using Scalable.Services;

namespace Scalable.Host
{
    /// <summary>Registers what the app resolves from the container and not from DependencyService.</summary>
    public class PlatformInitializer : IPlatformInitializer
    {
        /// <summary>
        /// Each service is one instance shared by every resolve; the other platform classes in this
        /// file are handed to DependencyService in Program.Start instead.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<ILocalizer>(new Localizer());
            containerRegistry.RegisterInstance<ILogService>(new ConsoleLog());
        }
    }

    /// <summary>A phone screen of 750 x 1334 pixels at density 2.</summary>
    public class BaseDensity : IBaseDensity
    {
        public DensityResult Get() => new DensityResult(750, 1334, 2f, 2f);
    }

    /// <summary>The folder that holds the app's local pages (EULA.html, License.html).</summary>
    public class BaseUri : IBaseUri
    {
        /// <summary>
        /// The path is relative to the running program's base directory, so the pages must sit in a
        /// Content folder next to the executable.
        /// </summary>
        public string Get() => Path.Combine(AppContext.BaseDirectory, "Content");
    }

    /// <summary>Files in the app's data folder.</summary>
    public class FileManager : IFileManager
    {
        /// <summary>
        /// Folder must be set before any method runs, as Program.Start does; a null Folder makes
        /// Path.Combine and CreateDirectory throw ArgumentNullException.
        /// </summary>
        public static string Folder { get; set; }

        /// <summary>
        /// Creates the folder if needed; File.Create truncates an existing file of the same name,
        /// so each save replaces that file's whole content.
        /// </summary>
        public async Task Save(string filename, byte[] saveData)
        {
            Directory.CreateDirectory(Folder);
            using (var file = File.Create(Path.Combine(Folder, filename)))
                await file.WriteAsync(saveData, 0, saveData.Length);
        }

        /// <summary>
        /// A missing file throws FileNotFoundException rather than giving null or an empty array.
        /// </summary>
        public byte[] Read(string filename) => File.ReadAllBytes(Path.Combine(Folder, filename));

        public string GetLocalPath() => Folder;
    }

    /// <summary>Exit ends the main loop.</summary>
    public class SystemService : ISystemService
    {
        /// <summary>
        /// Static so that the loop condition in Program.Main can poll it; Program.Start clears it
        /// before each start.
        /// </summary>
        public static bool Exited { get; set; }

        /// <summary>
        /// Exit only sets the flag that the loop condition reads and tears nothing down itself.
        /// </summary>
        public void Exit() => Exited = true;
    }

    /// <summary>Prints the indicator's message and runs the work.</summary>
    public class IndicatorDialogService : IIndicatorDialogService
    {
        /// <summary>
        /// The finally runs Dismiss even when the work throws, and the exception still reaches the
        /// caller.
        /// </summary>
        public async Task DisplayAsync(string message, Func<Task> method)
        {
            Show(message);
            try { await method(); } finally { Dismiss(); }
        }

        public async Task<T> DisplayAsync<T>(string message, Func<Task<T>> method)
        {
            Show(message);
            // Same as above, but it hands back the work's result.
            try { return await method(); } finally { Dismiss(); }
        }

        public void Show(string message) => Console.WriteLine($"[indicator] {message}");

        /// <summary>
        /// Empty, because a printed console line has nothing to take down.
        /// </summary>
        public void Dismiss() { }
    }

    /// <summary>The machine's culture.</summary>
    public class Localizer : ILocalizer
    {
        /// <summary>
        /// The invariant culture has an empty name, so a machine set to it falls back to en-US.
        /// </summary>
        public string GetCurrent() => string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? "en-US" : CultureInfo.CurrentUICulture.Name;

        /// <summary>
        /// Sets the formatting culture and the UI culture on the calling thread only; other threads
        /// keep their own.
        /// </summary>
        public void SetLocale()
        {
            var culture = new CultureInfo(GetCurrent());
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }

    /// <summary>Writes warnings and errors to the console; trace and debug only when asked.</summary>
    public class ConsoleLog : ILogService
    {
        /// <summary>
        /// Off unless --verbose is given, and it gates info as well as trace and debug.
        /// </summary>
        public static bool Verbose { get; set; }

        /// <summary>
        /// always is true for warn, error and fatal. With no args the message is printed as it is,
        /// so braces in it need no escaping; with args it goes through string.Format, so Warn("zone
        /// {0}", 3) prints "[warn] zone 3".
        /// </summary>
        private static void Write(string level, bool always, string message, params object[] args)
        {
            if (always || Verbose)
                Console.WriteLine($"[{level}] " + (args == null || args.Length == 0 ? message : string.Format(message, args)));
        }

        public void Trace(string message) => Write("trace", false, message);
        public void Trace(string message, params object[] args) => Write("trace", false, message, args);
        /// <summary>
        /// The Exception overloads print ToString, which carries the type, the message and the
        /// stack trace.
        /// </summary>
        public void Trace(Exception exception) => Write("trace", false, exception.ToString());
        public void Trace(AggregateException exception) => Write("trace", false, exception.ToString());
        public void Debug(string message) => Write("debug", false, message);
        public void Debug(string message, params object[] args) => Write("debug", false, message, args);
        public void Debug(Exception exception) => Write("debug", false, exception.ToString());
        public void Debug(AggregateException exception) => Write("debug", false, exception.ToString());
        public void Info(string message) => Write("info", false, message);
        public void Info(string message, params object[] args) => Write("info", false, message, args);
        public void Info(Exception exception) => Write("info", false, exception.ToString());
        public void Info(AggregateException exception) => Write("info", false, exception.ToString());
        /// <summary>
        /// From here down, each level prints whether or not Verbose is set.
        /// </summary>
        public void Warn(string message) => Write("warn", true, message);
        public void Warn(string message, params object[] args) => Write("warn", true, message, args);
        public void Warn(Exception exception) => Write("warn", true, exception.ToString());
        public void Warn(AggregateException exception) => Write("warn", true, exception.ToString());
        public void Error(string message) => Write("error", true, message);
        public void Error(string message, params object[] args) => Write("error", true, message, args);
        public void Error(Exception exception) => Write("error", true, exception.ToString());
        public void Error(AggregateException exception) => Write("error", true, exception.ToString());
        public void Fatal(string message) => Write("fatal", true, message);
        public void Fatal(string message, params object[] args) => Write("fatal", true, message, args);
        public void Fatal(Exception exception) => Write("fatal", true, exception.ToString());
        public void Fatal(AggregateException exception) => Write("fatal", true, exception.ToString());
    }
}
