/*
 * Wraps one indoor unit for binding. Its status and config values are exposed as reactive
 * properties: the synchronized ones write UI edits back into the unit's Status, and the read-only
 * ones only follow it. Flags such as alarm, error, inhibit, dual set point and whether power, mode
 * or temperature may be changed are derived from those properties, the isAdmin flag and the
 * isTablet flag. Commands forward to the unit's send, reset, toggle, discard and refresh calls.
 * Most send commands first check the shared UserTouch.IsOperationSending flag and show a
 * processing alert instead of sending when it is set. The property pipelines are added to
 * CompositeDisposable, so disposing it detaches them from the unit.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;

namespace Scalable.ViewModels
{
    public class IndoorViewModel : ViewModelBase
    {
        /// <summary>
        /// The unit being wrapped. Every property below reads from its Status or Config, and every
        /// command ends in one of its methods.
        /// </summary>
        private readonly IIndoorUnit baseData;
        private readonly IFormsDialogService formsDialogService;
        /// <summary>
        /// Shared touch state. Its IsOperationSending flag gates the send commands, and its
        /// IsExtended flag feeds ListDriveChangeable.
        /// </summary>
        private readonly UserTouch touch;

        private bool isSelected;
        private bool isExtended;
        /// <summary>
        /// Starts true, so send controls bound to CanSend are enabled before any send has run.
        /// </summary>
        private bool canSend = true;

        public IndoorViewModel(
            IIndoorUnit indoor,
            IFormsDialogService formsDialogService,
            UserSetting setting,
            UserTouch touch,
            bool isAdmin,
            bool isTablet = true)
        {
            baseData = indoor;
            this.formsDialogService = formsDialogService;
            this.touch = touch;

            // ToReactivePropertyAsSynchronized is two-way: setting IsDrive.Value writes
            // Status.IsDrive, and changes on Status flow back. Writing a value here only updates
            // Status; a send command must run before anything goes to the unit.
            IsDrive = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.IsDrive)
                .AddTo(CompositeDisposable);

            Mode = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.Mode)
                .AddTo(CompositeDisposable);

            // Read-only. PerformSendSettings uses it to decide whether the current Mode may be
            // sent.
            ModePropriety = baseData
                .Status
                .ObserveProperty(x => x.ModePropriety)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            SetTemperature = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.SetTemperature)
                .AddTo(CompositeDisposable);

            AutoCoolSetTemperature = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.AutoCoolSetTemperature)
                .AddTo(CompositeDisposable);

            AutoHeatSetTemperature = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.AutoHeatSetTemperature)
                .AddTo(CompositeDisposable);

            AirTemperature = baseData
                .Status
                .ObserveProperty(x => x.AirTemperature)
                .ToReadOnlyReactiveProperty()
				.AddTo(CompositeDisposable);

            Speed = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.Speed)
                .AddTo(CompositeDisposable);

            FanShift = baseData.Status
                .ObserveProperty(x => x.FanShift)
                .ToReadOnlyReactiveProperty()
				.AddTo(CompositeDisposable);

            Louver = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.Louver)
                .AddTo(CompositeDisposable);

            // Null values from Status are filtered out, so the property keeps its last non-null
            // value, or 0 if none has arrived yet. It is writable, but it is not synchronized, so
            // writes never reach Status; the same holds for MaxTemperature.
            MinTemperature = baseData
                .Status
                .ObserveProperty(x => x.MinTemperature)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            MaxTemperature = baseData
                .Status
                .ObserveProperty(x => x.MaxTemperature)
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            InhibitOnOff = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.InhibitOnOff)
                .AddTo(CompositeDisposable);

            InhibitMode = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.InhibitMode)
                .AddTo(CompositeDisposable);

            InhibitTemperature = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.InhibitTemperature)
                .AddTo(CompositeDisposable);

            FilterSign = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.FilterSign)
                .AddTo(CompositeDisposable);

            AlarmCode = baseData
                .Status
                .ToReactivePropertyAsSynchronized(x => x.AlarmCode)
                .AddTo(CompositeDisposable);

            // True only for a non-blank code. A null, empty or whitespace-only AlarmCode gives
            // false.
            HasAlarm = AlarmCode
                .Select(alarm => !string.IsNullOrWhiteSpace(alarm))
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            TemperatureDisplay = setting
                .ObserveProperty(x => x.TemperatureDisplay)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            IsAccepting = baseData
                .Status
                .ObserveProperty(x => x.IsAccepting)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            IsLocking = baseData
                .Status
                .ObserveProperty(x => x.IsLocking)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // CombineLatest emits after both sources have a value; ReactiveProperty supplies its
            // current value on subscribe, so this is set at once. For example, no alarm with
            // FilterSign true gives true.
            IsError = Observable
                .CombineLatest(
                    AlarmCode.Select(alarm => !string.IsNullOrWhiteSpace(alarm)),
                    FilterSign,
                    (alarm, filter) => alarm || filter)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // True when any one of the three inhibit flags is set.
            IsInhibit = Observable
                .CombineLatest(
                    InhibitOnOff,
					InhibitMode,
					InhibitTemperature,
					(o, m, t) => o || m || t)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // One-way from Config. Setting SoftCool.Value does not change Config.SoftCool.
            SoftCool = baseData
                .Config
                .ObserveProperty(x => x.SoftCool)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            IsAutoCool = baseData
                .Status
                .ObserveProperty(x => x.IsAutoCool)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            MultiTenant = baseData
                .Config
                .ObserveProperty(x => x.MultiTenant)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Kept only as an input to IsDualSetPoint. It is added to CompositeDisposable so it is
            // disposed with the rest.
            var dualOrdinary = baseData
                .Config
                .ObserveProperty(x => x.DualSetPoint)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Re-evaluated whenever either the config flag or Mode changes. For example,
            // DualSetPoint true with a Mode for which IsAuto() is false gives false.
            IsDualSetPoint = Observable
                .CombineLatest(
                    dualOrdinary,
                    Mode,
                    (d, m) => d && m.IsAuto())
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            IsNoUse = Mode
                .Select(mode => mode == RunMode.NoUse)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            var masterScheduleId = baseData
                .Status
                .ObserveProperty(x => x.MasterScheduleId)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // True whenever Status carries a master schedule id, whatever its value.
            SelectedSchedule = masterScheduleId
                .Select(schedule => schedule.HasValue)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Not added to CompositeDisposable. Only Refresh sets it.
            IsBusy = new ReactiveProperty<bool>();

            // Power can be changed by an admin, or when on/off is not inhibited. Even then it is
            // never allowed for General units or for multi-tenant units. UnitType is read once
            // here, so a later change to it is not reflected.
            DriveChangeable = InhibitOnOff
				.Select(o => (isAdmin || !o) && UnitType != UnitType.General)
				.CombineLatest(
					MultiTenant,
					(i, m) => i && !m)
				.ToReadOnlyReactiveProperty()
				.AddTo(CompositeDisposable);

            // Because && binds tighter than ||, this reads (d && e) || (d && !isTablet). On a
            // phone it equals DriveChangeable. On a tablet it also needs touch.IsExtended; for
            // example, d true with e false gives false.
            ListDriveChangeable = DriveChangeable
                .CombineLatest(
                    touch
                        .ToReactivePropertyAsSynchronized(x => x.IsExtended)
                        .AddTo(CompositeDisposable),
                    (d, e) => d && e || d && !isTablet)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Same rule as TemperatureChangeable: an admin may always change it, and others only
            // while the matching inhibit flag is false. For example, a non-admin with InhibitMode
            // true gets false.
            ModeChangeable = InhibitMode
                .Select(m => isAdmin || !m)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            TemperatureChangeable = InhibitTemperature
                .Select(t => isAdmin || !t)
				.ToReadOnlyReactiveProperty()
				.AddTo(CompositeDisposable);

            PerformRefresh = new ReactiveCommand();
            // Runs Refresh, which raises IsBusy around the unit's refresh. The command itself does
            // not wait for it to finish.
            PerformRefresh.Subscribe(async _ => await Refresh());

            PerformToggleFanSpeed = new ReactiveCommand();
            // Both toggles act on Status directly rather than through the view model's properties.
            PerformToggleFanSpeed.Subscribe(_ => baseData.Status.ToggleAutoOrFixedFanSpeed());

            PerformToggleLouver = new ReactiveCommand();
            PerformToggleLouver.Subscribe(_ => baseData.Status.ToggleLouverSwing());

			// AsyncReactiveCommand reports CanExecute false while its handler runs, so a second
			// execute is blocked until the current send settles.
			PerformSendSettings = new AsyncReactiveCommand();
            PerformSendSettings.Subscribe(async _ =>
            {
                if (CheckOperationSending()) { return; }
                // A Mode that ModePropriety does not allow is never sent. Instead, the user gets
                // the unavailable-function alert.
                if (Mode.Value.IsSelectable(ModePropriety.Value))
                {
                    // CanSend stays false while the send is awaited, so bindings can disable the
                    // send UI. It is set back to true even if SendOperation throws.
                    CanSend = false;
                    try
                    {
                        await baseData.SendOperation();
                    }
                    finally
                    {
                        CanSend = true;
                    }
                }
                else
                {
                    await formsDialogService.DisplayAlertAsync(
                        "",
                        AppResources.UnavailableFunctionErrorMessage,
                        AppResources.OK);
                }
            });

            PerformSendOperation = new ReactiveCommand();
            // Throttle handles only the last execute of a burst, once 500 ms pass with no further
            // execute. For example, taps at 0 and 300 ms give one handler run at about 800 ms. The
            // handler then runs off the UI thread, and CheckOperationSending posts its alert to
            // the main thread.
            PerformSendOperation
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(async _ =>
                {
                    if (touch.IsOperationSending)
                    {
                        // While another operation is still being sent, this toggle is not sent.
                        // The alert is shown, and once it is closed ResetOnOff is called on the
                        // unit.
                        CheckOperationSending(() => baseData.ResetOnOff());
                    }
                    else
                    {
                        try
                        {
                            await SendOperation();
                        }
                        catch (Exception)
                        {
                            // A failed toggle is dropped so it does not end the app on this thread.
                        }
                    }
                });

            PerformDiscard = new ReactiveCommand();
            // Calls Discard on the unit with true, leaving any send to other commands.
            PerformDiscard.Subscribe(_ => baseData.Discard(true));

            PerformSendFilterSignReset = new ReactiveCommand();
            // Throttled like PerformSendOperation. Nothing is sent while another operation is in
            // progress.
            PerformSendFilterSignReset
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(async _ =>
                {
                    if (CheckOperationSending()) { return; }
                    await baseData.SendFilterSignReset();
                });

            PerformSendAlarmReset = new ReactiveCommand();
            // Same 500 ms throttle and in-progress check as the filter sign reset, ending in the
            // unit's alarm reset.
            PerformSendAlarmReset
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(async _ =>
                {
                    if (CheckOperationSending()) { return; }
                    await baseData.SendAlarmReset();
                });
        }

		public int Id => baseData.Id;

		public string Area => baseData.Area;

        public string Name => baseData.Name;

        /// <summary>
        /// Joins the two with a colon; for example, Area "1F" and Name "Room" give "1F:Room".
        /// </summary>
        public string FullName => Area + ":" + Name;

        /// <summary>
        /// Read from the unit on each access. DriveChangeable evaluates it each time InhibitOnOff
        /// emits.
        /// </summary>
        public UnitType UnitType => baseData.UnitType;

        public ReactiveProperty<bool> IsDrive { get; }

        public ReactiveProperty<RunMode> Mode { get; }

        public ReadOnlyReactiveProperty<RunModeProprieties> ModePropriety { get; }

        public ReactiveProperty<int?> SetTemperature { get; }

        public ReactiveProperty<int?> AutoCoolSetTemperature { get; }

        public ReactiveProperty<int?> AutoHeatSetTemperature { get; }

        public ReadOnlyReactiveProperty<int> AirTemperature { get; }

        public ReactiveProperty<FanSpeed> Speed { get; }

        public ReadOnlyReactiveProperty<bool> FanShift { get; }

        public ReactiveProperty<Louver> Louver { get; }

        /// <summary>
        /// Fed one-way from Status with nulls skipped, as set up in the constructor.
        /// </summary>
        public ReactiveProperty<int> MinTemperature { get; }

        public ReactiveProperty<int> MaxTemperature { get; }

        public ReactiveProperty<bool> InhibitOnOff { get; }

        public ReactiveProperty<bool> InhibitMode { get; }

        public ReactiveProperty<bool> InhibitTemperature { get; }

        public ReactiveProperty<bool> FilterSign { get; }

        public ReadOnlyReactiveProperty<bool> HasAlarm { get; }

        public ReactiveProperty<string> AlarmCode { get; }

        public ReadOnlyReactiveProperty<TemperatureDisplay> TemperatureDisplay { get; }

		public ReadOnlyReactiveProperty<bool> IsAccepting { get; }

		public ReadOnlyReactiveProperty<bool> IsLocking { get; }

        public ReadOnlyReactiveProperty<bool> IsAutoCool { get; }

        public ReadOnlyReactiveProperty<bool> IsInhibit { get; }

        public ReadOnlyReactiveProperty<bool> SelectedSchedule { get; }

        public ReadOnlyReactiveProperty<bool> IsError { get; }

        public ReadOnlyReactiveProperty<bool> IsDualSetPoint { get; }

        public ReadOnlyReactiveProperty<bool> IsNoUse { get; }

        public ReactiveProperty<bool> SoftCool { get; }

        public ReadOnlyReactiveProperty<bool> MultiTenant { get; }

        public ReadOnlyReactiveProperty<bool> ListDriveChangeable { get; }

        public ReadOnlyReactiveProperty<bool> DriveChangeable { get; }

        public ReadOnlyReactiveProperty<bool> ModeChangeable { get; }

        public ReadOnlyReactiveProperty<bool> TemperatureChangeable { get; }

        /// <summary>
        /// Local view state. It is not tied to the unit, and IsExtended here is separate from
        /// touch.IsExtended, which drives ListDriveChangeable.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public bool IsExtended
        {
            get => isExtended;
            set => SetProperty(ref isExtended, value);
        }

        public ReactiveProperty<bool> IsBusy { get; }

        /// <summary>
        /// Only PerformSendSettings changes it, setting it false for the duration of the settings
        /// send.
        /// </summary>
        public bool CanSend
        {
            get => canSend;
            set => SetProperty(ref canSend, value);
        }

        public ReactiveCommand PerformRefresh { get; private set; }

        public ReactiveCommand PerformToggleFanSpeed { get; }

        public ReactiveCommand PerformToggleLouver { get; }

        public ReactiveCommand PerformSendOperation { get; }

		public AsyncReactiveCommand PerformSendSettings { get; }

		public ReactiveCommand PerformDiscard { get; }

        public ReactiveCommand PerformSendFilterSignReset { get; }

        public ReactiveCommand PerformSendAlarmReset { get; }

        /// <summary>
        /// IsBusy is cleared even if the refresh throws.
        /// </summary>
        public async Task Refresh()
        {
            // Set before the await so bindings show busy for the whole unit refresh.
            IsBusy.Value = true;
            try
            {
                await baseData.Refresh();
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// Sends only the on/off state and does no in-progress check of its own;
        /// PerformSendOperation makes that check before calling it.
        /// </summary>
        public async Task SendOperation()
        {
            await baseData.SendOnOff();
        }

        /// <summary>
        /// Returns true at once when a send is in progress, without waiting for the alert, and
        /// callers then skip their own send. The alert is queued on the main thread, and the
        /// optional action runs only after the user closes it. Returns false with no side effects
        /// otherwise.
        /// </summary>
        private bool CheckOperationSending(Action action = null)
        {
            if (touch.IsOperationSending)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await formsDialogService.DisplayAlertAsync("", AppResources.ProcessingMessage, AppResources.OK);
                    action?.Invoke();
                });
                return true;
            }
            return false;
        }
    }
}
