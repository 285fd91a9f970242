/*
 * Exposes the client and server version strings and the network area, plus commands that open the
 * EULA, license and controller pages. One counter, shared by all four command handlers, counts
 * taps on SecretCommand. It advances only for one fixed account name, and the tenth tap opens
 * SecretPage. Any of the other three commands resets the count, so the taps must come without
 * those in between.
 */
using System;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;

namespace Scalable.ViewModels
{
    public class VersionViewModel : ViewModelBase
    {
        private INavigationService navigationService;
        private Software software;

        public VersionViewModel(
            INavigationService navigationService,
            UserAccount account,
            Software software)
        {
            this.navigationService = navigationService;
            this.software = software;
            // A local captured by every handler, so each instance keeps its own count for as long
            // as its commands live.
            var count = 0;
            // ObserveProperty keeps these in step with later changes on Software; the
            // subscriptions are disposed along with the view model.
            ClientVersion = software.ObserveProperty(x => x.ClientVersion)
                                  .ToReactiveProperty()
                                  .AddTo(CompositeDisposable);

            ServerVersion = software.ObserveProperty(x => x.ServerVersion)
                                  .ToReactiveProperty()
                                  .AddTo(CompositeDisposable);

            // A one-time snapshot of account.NetworkArea; later changes on the account are not
            // observed.
            NetworkArea = new ReactiveProperty<NetworkArea>(account.NetworkArea);

            PerformEula = new AsyncReactiveCommand();
            PerformEula.Subscribe(async () =>
            {
                // Opening another page breaks the tap sequence, so the count restarts from zero.
                count = 0;
                await navigationService.NavigateAsync("EulaPage");
            });

            PerformLicense = new AsyncReactiveCommand();
            PerformLicense.Subscribe(async () =>
            {
                count = 0;
                await navigationService.NavigateAsync("LicensePage");
            });

            PerformController = new AsyncReactiveCommand();
            PerformController.Subscribe(async () =>
            {
                count = 0;
                await navigationService.NavigateAsync("ControllerPage");
            });
            SecretCommand = new AsyncReactiveCommand();
            SecretCommand.Subscribe(async () =>
            {
                // Other accounts return before counting, so the count never moves for them.
                if(account.Name != "LANTALIA")
                {
                    return;
                }
                // Pre-increment: the tenth tap makes count 10, resets it and navigates, so a
                // further visit needs ten more taps.
                if (++count >= 10)
                {
                    count = 0;
                    await navigationService.NavigateAsync("SecretPage");
                }
            });
        }

        public ReactiveProperty<string> ClientVersion { get; }
        public ReactiveProperty<string> ServerVersion { get; }
        public ReactiveProperty<NetworkArea> NetworkArea { get; }

        private string copyright;
        public string Copyright
        {
            get { return copyright; }
            set { SetProperty(ref copyright, value); }
        }

        public AsyncReactiveCommand PerformEula { get; private set; }
        public AsyncReactiveCommand PerformLicense { get; private set; }
        public AsyncReactiveCommand PerformController { get; private set; }
        public AsyncReactiveCommand SecretCommand { get; private set; }
    }
}
