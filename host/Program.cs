// The start: sets up the headless platform, registers the platform services, creates the app and
// runs its main loop, printing the title of each page shown, until ISystemService.Exit.
using System;
using System.IO;
using Forms.Headless;
using Realms;
using Scalable.Drivers;
using Scalable.Services;
using Xamarin.Forms;

namespace Scalable.Host
{
    public static class Program
    {
        /// <summary>
        /// Options: --data DIR (the app's data folder), --tablet, --discovery ADDRESS[:PORT] (where
        /// controller discovery is sent), --update-server URL, --verbose.
        /// </summary>
        public static int Main(string[] args)
        {
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Scalable");
            var idiom = TargetIdiom.Phone;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = args[++i]; break;
                    case "--tablet": idiom = TargetIdiom.Tablet; break;
                    case "--discovery": Configure.Discovery(args[++i]); break;
                    case "--update-server": DownloadClient.UpdateServer = args[++i]; break;
                    case "--verbose": ConsoleLog.Verbose = true; break;
                    default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
                }
            }

            var app = Start(data, idiom);
            app.PageAppearing += (sender, page) => Console.WriteLine($"page: {page.Title ?? page.GetType().Name} ({page.GetType().Name})");
            Headless.Run(() => SystemService.Exited);
            return 0;
        }

        /// <summary>Does the host's part and creates the app, as the phone's start does.</summary>
        public static App Start(string dataFolder, TargetIdiom idiom = TargetIdiom.Phone)
        {
            Headless.Init(idiom);
            SystemService.Exited = false;
            RealmConfiguration.DefaultFolder = dataFolder;
            FileManager.Folder = dataFolder;
            DependencyService.Register<IBaseDensity, BaseDensity>();
            DependencyService.Register<IBaseUri, BaseUri>();
            DependencyService.Register<IFileManager, FileManager>();
            DependencyService.Register<ISystemService, SystemService>();
            DependencyService.Register<IIndicatorDialogService, IndicatorDialogService>();
            var app = new App(new PlatformInitializer());
            app.SendStart();
            return app;
        }
    }

    public static class Configure
    {
        /// <summary>Points controller discovery at ADDRESS[:PORT] instead of the multicast group.</summary>
        public static void Discovery(string target)
        {
            var parts = target.Split(':');
            IntranetDetectionService.DiscoveryGroup = parts[0];
            if (parts.Length > 1)
                IntranetDetectionService.DiscoveryPort = int.Parse(parts[1]);
        }
    }
}
