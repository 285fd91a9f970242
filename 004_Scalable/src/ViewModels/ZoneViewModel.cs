/*
 * Drives the zone list screen: it groups the building's indoor units by area, gates the settings,
 * operation and extend commands, and logs in and loads data when the page appears. Items is
 * rebuilt whenever bms.Indoors changes. The touch object holds shared state: the extended layout,
 * the selected unit and the IsOperationSending flag that blocks settings and area sends while a
 * send runs. OnAppearing shows a loading indicator that stays up until ItemAppearing sees the unit
 * whose Id is in triggerID, after which that command is disposed.
 */
using Microsoft.AppCenter.Analytics;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using Scalable.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
	public class ZoneViewModel : ViewModelBase, IAppearingAware
	{
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly UserAccount account;
        private readonly UserTouch touch;
        private readonly UserSetting setting;
        private readonly Bms bms;
        private readonly Software software;
        private AsyncReactiveCommand performSettings;

        /// <summary>
        /// Id of the unit whose appearance closes the loading indicator; set in OnAppearing after a
        /// load and checked by ItemAppearing.
        /// </summary>
        public int triggerID;

        public ReactiveProperty<string> Building { get; private set; } = new ReactiveProperty<string>(" ");

        public ReactiveProperty<AccessLevel> AccessLevel { get; private set; } = new ReactiveProperty<AccessLevel>(Scalable.AccessLevel.Users);

        public ZoneViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserAccount account, UserTouch touch, UserSetting setting, Bms bms, Software software)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.account = account;
            this.touch = touch;
            this.setting = setting;
            this.bms = bms;
            this.software = software;

            Initialize();
        }

        public ReactiveProperty<Boolean> IsExtended { get; private set; }

        public ReadOnlyReactiveProperty<Boolean> CanExtend { get; private set; }

        public ReadOnlyReactiveProperty<Boolean> IsZonePageEnabled { get; private set; }

        public NetworkArea NetworkArea => account.NetworkArea;

        public String Username => account.Name;

        public ReactiveProperty<IEnumerable<Area>> Items { get; private set; }

        public AsyncReactiveCommand PerformSettings
        {
            get => performSettings;
            set => SetProperty(ref performSettings, value);
        }

        public ReactiveCommand PerformExtend { get; private set; }

        public AsyncReactiveCommand PerformOperation { get; private set; }

        public AsyncReactiveCommand ItemAppearing { get; private set; }

        public void Initialize()
        {
            Boolean isTablet = Device.Idiom == TargetIdiom.Tablet;
            // Two-way binding to touch.IsExtended, so the next line also overwrites the shared
            // value: true on tablets, false elsewhere.
            IsExtended = touch.ToReactivePropertyAsSynchronized(x => x.IsExtended).AddTo(CompositeDisposable);
            IsExtended.Value = Device.Idiom == TargetIdiom.Tablet;
            // True only on a tablet while the view is not extended; on phones it stays false, so
            // PerformExtend is never enabled there.
            CanExtend =
            IsExtended
                .Select(x => !x && Device.Idiom == TargetIdiom.Tablet)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            // Each new Indoors sequence becomes fresh IndoorViewModels grouped by their Area
            // value; GroupBy keeps areas in the order their first unit appears, and each group is
            // wrapped in an Area collection.
            Items =
            bms
                .ObserveProperty(x => x.Indoors)
                .Select(xs => xs.Select(x => new IndoorViewModel(x, formsDialogService, setting, touch, account.IsAdministrator, isTablet)))
                .Select(xs => xs.GroupBy(x => x.Area))
                .Select(xs => xs.Select(x => new Area(x.Key, x, formsDialogService, touch)))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            // Both sources emit their current value on subscribe, so the page is enabled from the
            // start whenever units are selectable or the view is extended.
            IsZonePageEnabled =
            touch.ObserveProperty(x => x.IndoorsSelectable, true)
                .CombineLatest(
                    touch.ObserveProperty(x => x.IsExtended, true),
                    (s, e) => s || e)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // AsyncReactiveCommandによる実装
            PerformSettings = new AsyncReactiveCommand();
            PerformSettings.Subscribe(async _ => 
            {
                // Settings stay closed while an area send is running, because
                // Area.PerformSendOperation sets and clears this flag.
                if (touch.IsOperationSending)
                {
                    await formsDialogService.DisplayAlertAsync("", AppResources.ProcessingMessage, AppResources.OK);
                }
                else
                {
                    switch (Device.Idiom)
                    {
                        case TargetIdiom.Phone:
                            await navigationService.NavigateAsync("SettingsPage");
                            break;
                        case TargetIdiom.Tablet:
                            // Tablets open the settings master page modally; idioms other than
                            // phone and tablet do nothing.
                            await navigationService.NavigateAsync("SettingsMasterPage", useModalNavigation: true, animated: true);
                            break;
                        default:
                            break;
                    }
                }
            });

            // ReactiveCommandによる実装
            PerformExtend = CanExtend.ToReactiveCommand(true);
            PerformExtend.Subscribe(_ => IsExtended.Value = true);

            // AsyncReactiveCommandによる実装
            PerformOperation = new AsyncReactiveCommand();
            PerformOperation.Subscribe(async x => 
            {
                // The command parameter must be an IndoorViewModel; any other value makes the cast
                // throw.
                var unit = (IndoorViewModel)x;
                // Monitoring-only (General) units have no operation page.
                if (unit.UnitType == UnitType.General)
                {
                    await formsDialogService.DisplayAlertAsync("", AppResources.UnavailableFunctionErrorMessage, AppResources.OK);
                    return;
                }
                else
                {
                    // Stores the chosen unit in the shared touch state before the layout changes.
                    await touch.SetSelectedIndoor(unit.Id);

                    switch (Device.Idiom)
                    {
                        case TargetIdiom.Phone:
                            await navigationService.NavigateAsync("OperationPage");
                            break;
                        case TargetIdiom.Tablet:
                            // Tablets do not navigate; collapsing the extended view re-enables
                            // CanExtend and with it PerformExtend.
                            IsExtended.Value = false;
                            break;
                        default:
                            break;
                    }
                }
            });

            // AsyncReactiveCommandによる実装
            ItemAppearing = new AsyncReactiveCommand();
            ItemAppearing.Subscribe(x =>
            {
                if (!(x is IndoorViewModel y))
                {
                    return Task.FromResult(0);
                }
                // Once the trigger unit appears, the loading indicator opened in OnAppearing is
                // closed and this command is disposed so it stops reacting to later items.
                if (y.Id == triggerID)
                {
                    formsDialogService.Dismiss();
                    ItemAppearing.Dispose();
                }
                return Task.FromResult(0);
            });
        }

        public async void OnAppearing()
        {
            // Login runs under a busy indicator; the awaited result reports failure through IsFail
            // and carries a connection status.
            if (account.LoginStatus != LoginStatus.LoggedIn)
            {
                var result = await formsDialogService.DisplayIndicatorAsync(AppResources.LoggedInMessage, account.Login);
                if (result.IsFail)
                {
                    // A failed result that carries no status is reported as None.
                    var status = result.GetFailOr(ConnectionStatus.None);
                    // The error text depends on whether the account is on the intranet.
                    await formsDialogService.DisplayAlertAsync("", status.ToErrorMessage(account.NetworkArea == NetworkArea.Intranet), AppResources.OK);
                    // The leading slash makes Prism navigate to the login page as a new root.
                    await navigationService.NavigateAsync("/LoginPage");
                    return;
                }
            }
            // Checked again because a login that did not fail may still leave the account logged
            // out, which falls to the else branch below.
            if (account.LoginStatus == LoginStatus.LoggedIn)
            {
                AccessLevel.Value = account.Level.Value;
                Building.Value = software.GetBuilding();
                if (bms.RequireLoading)
                {
                    // Show, unlike DisplayIndicatorAsync, leaves the indicator up after Load
                    // finishes; it is closed right below when there are no units, or later by
                    // ItemAppearing.
                    formsDialogService.Show(AppResources.LoadingMessage);
                    await bms.Load();
                    if (bms.Indoors.Count() == 0)
                    {
                        formsDialogService.Dismiss();
                        ItemAppearing.Dispose();
                    }
                    else
                    {
                        // Counts the distinct areas among the first eight units, subtracts that
                        // from nine and takes that many units, keeping the last one's Id. With 8
                        // units in 2 areas, Take(7) yields the seventh unit; with 3 units in 1
                        // area, Take(8) returns all three and the third is used. Last cannot throw
                        // here because the empty case was handled above.
                        triggerID = bms.Indoors.Take(9 - bms.Indoors.Take(8).GroupBy(x => x.Area).Count()).Last().Id;
                    }
                }
            }
            else
            {
                // Reached when login neither failed nor logged in: the indicator is closed and the
                // user is sent back to the login page.
                formsDialogService.Dismiss();
                await formsDialogService.DisplayAlertAsync("", AppResources.ReturnLoginViewMessage, AppResources.OK);
                await navigationService.NavigateAsync("/LoginPage");
            }
        }

        /// <summary>
        /// エリア分類用
        /// </summary>
        public class Area : ObservableCollection<IndoorViewModel>
        {
            public int triggerID;

            private readonly IFormsDialogService formsDialogService;
            private readonly UserTouch touch;

            /// <summary>
            /// Copies the units into the collection and keeps IsDrive and ListDriveChangeable as
            /// the OR of the units' values: each unit's subscription recomputes over all items
            /// whenever that unit's value changes.
            /// </summary>
            public Area(String name, IEnumerable<IndoorViewModel> indoors, IFormsDialogService formsDialogService, UserTouch touch)
            {
                this.formsDialogService = formsDialogService;
                this.touch = touch;

                Name = name;
                IsDrive = new ReactiveProperty<Boolean>();
                ListDriveChangeable = new ReactiveProperty<Boolean>();

                foreach (var item in indoors)
                {
                    Items.Add(item);
                    // Subscribing to a ReactiveProperty emits its current value at once, so these
                    // run during the loop over the items added so far.
                    item.IsDrive.Subscribe(_ => IsDrive.Value = Items.Any(x => x.IsDrive.Value));
                    item.ListDriveChangeable.Subscribe(_ => ListDriveChangeable.Value = Items.Any(x => x.ListDriveChangeable.Value));
                }
                IsDrive.Value = Items.Any(x => x.IsDrive.Value);

                PerformSendOperation = new ReactiveCommand();
                PerformSendOperation.Subscribe(async _ => 
                {
                    // While another send runs, the alert is shown and IsDrive is inverted again.
                    if (touch.IsOperationSending)
                    {
                        await formsDialogService.DisplayAlertAsync("", AppResources.ProcessingMessage, AppResources.OK);
                        IsDrive.Value = !IsDrive.Value;
                    }
                    else
                    {
                        // Set before the first send so that settings and other area commands are
                        // refused until the finally block clears it.
                        touch.IsOperationSending = true;
                        try
                        {
                            // The area value is read once and copied to every unit whose
                            // DriveChangeable is true; units are sent one at a time in collection
                            // order, and an exception stops the remaining sends.
                            var isDrive = IsDrive.Value;
                            foreach (var indoor in Items)
                            {
                                if (indoor.DriveChangeable.Value)
                                {
                                    indoor.IsDrive.Value = isDrive;
                                    await indoor.SendOperation();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Nothing awaits this handler, so a failed send ends the run here.
                        }
                        finally
                        {
                            // Reset on every path so later sends and settings are not blocked.
                            touch.IsOperationSending = false;
                        }
                    }
                });
            }
            public String Name { get; private set; }
            public ReactiveProperty<Boolean> IsDrive { get; }
            public ReactiveProperty<Boolean> ListDriveChangeable { get; }
            public ReactiveCommand PerformSendOperation { get; }
        }
    }
}
