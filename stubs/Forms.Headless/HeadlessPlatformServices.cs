// Stand-in for the phone platform's IPlatformServices (Device.PlatformServices): main-thread work goes
// to the HeadlessSynchronizationContext, timers are one-shot timers re-armed after each tick, opened
// URIs are recorded (Headless.OpenedUris), named font sizes are a phone's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms.Headless
{
    public class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !Headless.Context.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, whatever the device is set to, unlike the platform, which reports the
        /// device's current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Headless.Context.Post(_ => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Headless.Context.Post(__ =>
            {
                lock (timers)
                    if (!timers.Contains(timer))
                        return;
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    Stop(timer);
            }, null));
            lock (timers)
                timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        void Stop(Timer timer)
        {
            lock (timers)
                timers.Remove(timer);
            timer.Dispose();
        }

        // Ends every timer still running (a new start of the app).
        internal void StopTimers()
        {
            Timer[] running;
            lock (timers)
                running = new List<Timer>(timers).ToArray();
            foreach (var timer in running)
                Stop(timer);
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine($"[open uri] {uri}");
            lock (Headless.OpenedUris)
                Headless.OpenedUris.Add(uri);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 14;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    hash.Append(b.ToString("x2"));
                return hash.ToString();
            }
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        /// <summary>
        /// This throws, unlike the Android platform, which hands out the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication()
            => throw new NotSupportedException("Headless: no isolated storage.");

        /// <summary>
        /// No native control is measured, unlike a platform renderer: the size is the view's
        /// WidthRequest and HeightRequest, and an unset -1 gives 0.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));

        public void QuitApplication() => Headless.QuitRequested = true;

        // Animation frames, about 60 a second, sent on the main thread.
        class HeadlessTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
                => timer = new Timer(_ => Headless.Context.Post(__ => SendSignals(16), null), null, 16, 16);

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}
