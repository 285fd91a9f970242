// Stand-in for the phone platform's start and main loop: Init sets Xamarin.Forms up the way the
// platform's Forms.Init does (Device.PlatformServices, Device.Info, the idiom, ISystemResourcesProvider,
// the main-thread SynchronizationContext) and Run/RunUntil pump the main thread. What the platform
// would show the user (alerts, action sheets, opened URIs) is kept here for a caller to read.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms.Headless
{
    public static class Headless
    {
        static HeadlessPlatformServices services;

        public static HeadlessSynchronizationContext Context { get; private set; }

        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        public static List<ActionSheetArguments> ActionSheets { get; } = new List<ActionSheetArguments>();

        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        public static bool QuitRequested { get; internal set; }

        // Makes the calling thread the main thread and sets Xamarin.Forms up on it. A second call is a
        // new start: what was kept, queued answers, work queued for the main thread and running timers go.
        public static void Init(TargetIdiom idiom = TargetIdiom.Phone)
        {
            services?.StopTimers();
            // One context for the process, moved to the thread that starts: a scheduler made in an
            // earlier start (such as ReactiveProperty's) still posts to it.
            Context = Context ?? new HeadlessSynchronizationContext(Thread.CurrentThread);
            Context.MainThread = Thread.CurrentThread;
            Context.Clear();
            SynchronizationContext.SetSynchronizationContext(Context);
            services = new HeadlessPlatformServices();
            Device.PlatformServices = services;
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(idiom);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
            lock (Alerts)
            {
                Alerts.Clear();
                Dialogs.AlertAnswers.Clear();
            }
            lock (ActionSheets)
            {
                ActionSheets.Clear();
                Dialogs.ActionSheetAnswers.Clear();
            }
            lock (OpenedUris)
                OpenedUris.Clear();
            QuitRequested = false;
            Dialogs.Subscribe();
            PageVisibility.Attach(null);
        }

        // The answer the next alert gets: true for its accept button, false for cancel.
        public static void AnswerAlert(bool accept)
        {
            lock (Alerts)
                Dialogs.AlertAnswers.Enqueue(accept);
        }

        // The button the next action sheet answers with.
        public static void AnswerActionSheet(string button)
        {
            lock (ActionSheets)
                Dialogs.ActionSheetAnswers.Enqueue(button);
        }

        // Pumps the main thread until `until` holds.
        public static void Run(Func<bool> until) => RunUntil(until, Timeout.InfiniteTimeSpan);

        // Pumps the main thread (the one that called Init) until `until` holds (true) or the time has
        // passed (false). Work queued for the main thread runs here; an exception it throws comes out.
        public static bool RunUntil(Func<bool> until, TimeSpan timeout)
        {
            if (!Context.IsMainThread)
                throw new InvalidOperationException("Headless.Run is for the thread that called Headless.Init.");
            var clock = Stopwatch.StartNew();
            while (true)
            {
                if (Application.Current != PageVisibility.Application)
                    PageVisibility.Attach(Application.Current);
                Context.RunPending();
                if (until())
                    return true;
                var left = timeout == Timeout.InfiniteTimeSpan ? TimeSpan.FromMilliseconds(50) : timeout - clock.Elapsed;
                if (left <= TimeSpan.Zero)
                    return false;
                Context.Wait(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
        }
    }
}
