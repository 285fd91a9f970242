/*
 * Keeps one indoor unit's state twice over: the values last reported by the device and the values
 * a user is editing. Update and ApplyConfig write reported values with SetCurrent. The public
 * setters record edits with SetOperation, start an accepting period and raise OperationChanged.
 * AsSendDto turns every value whose IsChanged is set into a partial AcUnitDto to send.
 * EndAcception, CheckAcception and the timer in ClearOperationAfter end the accepting period and
 * clear the edits, either at once or after a delay. Update, ApplyConfig and every timer callback
 * serialize on syncObject.
 */
using Scalable.Dtos;
using Scalable.Extensions;
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Scalable.Models
{
    /// <summary>
    /// Setpoint, fan speed and louver are stored once per run mode. The public SetTemperature,
    /// Speed and Louver properties pick the slot for the current Mode on each call. Min/max limits
    /// are per mode too.
    /// </summary>
    public class IndoorStatus : IndoorData, IIndoorStatus, INotifyPropertyChanged
    {
        /// <summary>
        /// Delay that ApplyConfig passes to ClearOperationAfter when no edit is in progress.
        /// Nothing else in the class reads it.
        /// </summary>
        private readonly TimeSpan DeemedTimes = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Lock shared by Update, ApplyConfig, BeginAcception, EndAcception, CheckAcception,
        /// ClearOperationAfter and the timer callbacks, so a device update and a delayed clear
        /// never interleave. The property setters themselves do not take it.
        /// </summary>
        private readonly object syncObject = new object();
        /// <summary>
        /// Subscription for the pending delayed clear. BeginAcception and ClearOperationAfter
        /// dispose it, which cancels a clear that has not fired yet.
        /// </summary>
        private IDisposable keepTimer;

        /// <summary>
        /// Each field pairs a reported value with an edited one. The cool, heat, dry, auto and fan
        /// groups let one mode's setting survive while another mode is active.
        /// </summary>
        private readonly StatusValue<bool> isDrive;
        private readonly StatusValue<RunMode> mode;
        private readonly StatusValue<int> modePropriety;
        private readonly StatusValue<int> coolSetTemperature;
        private readonly StatusValue<int> heatSetTemperature;
        private readonly StatusValue<int> drySetTemperature;
        private readonly StatusValue<int> autoSetTemperature;
        private readonly StatusValue<int> autoHeatSetTemperature;
        private readonly StatusValue<int> autoCoolSetTemperature;
        private readonly StatusValue<int> airTemperature;
        private readonly StatusValue<FanSpeed> coolSpeed;
        private readonly StatusValue<FanSpeed> heatSpeed;
        private readonly StatusValue<FanSpeed> drySpeed;
        private readonly StatusValue<FanSpeed> autoSpeed;
        private readonly StatusValue<FanSpeed> fanSpeed;
        private readonly StatusValue<bool> fanShift;
        private readonly StatusValue<Louver> coolLouver;
        private readonly StatusValue<Louver> heatLouver;
        private readonly StatusValue<Louver> dryLouver;
        private readonly StatusValue<Louver> autoLouver;
        private readonly StatusValue<Louver> fanLouver;
        private readonly StatusValue<int> coolMinTemperature;
        private readonly StatusValue<int> heatMinTemperature;
        private readonly StatusValue<int> dryMinTemperature;
        private readonly StatusValue<int> autoMinTemperature;
        private readonly StatusValue<int> coolMaxTemperature;
        private readonly StatusValue<int> heatMaxTemperature;
        private readonly StatusValue<int> dryMaxTemperature;
        private readonly StatusValue<int> autoMaxTemperature;
        private readonly StatusValue<bool> inhibitOnOff;
        private readonly StatusValue<bool> inhibitMode;
        private readonly StatusValue<bool> inhibitTemperature;
        private readonly StatusValue<int?> masterScheduleId;
        private readonly StatusValue<bool> filterSign;
        private readonly StatusValue<string> alarmCode;
        /// <summary>
        /// Set by the first edit through a setter, cleared by EndAcception, CheckAcception or
        /// ResetOnOffFlag. While it is true, Update leaves pending edits in place.
        /// </summary>
        private bool isAccepting;
        private bool isLocking;
        private bool isAutoCool;

        /// <summary>
        /// Defaults apply until the first Update: stopped, Auto mode, L fan speed, F1 louver, zero
        /// temperatures and an empty alarm code.
        /// </summary>
        public IndoorStatus()
        {
            isDrive = CreateStatusValue(nameof(IsDrive), false);
            mode = CreateStatusValue(nameof(Mode), RunMode.Auto);
            modePropriety = CreateStatusValue(nameof(ModePropriety), 0);
            // All four per-mode setpoints are created under the name SetTemperature, the one
            // property that exposes whichever is active. Speed, Louver, MinTemperature and
            // MaxTemperature follow the same pattern.
            coolSetTemperature = CreateStatusValue(nameof(SetTemperature), 0);
            heatSetTemperature = CreateStatusValue(nameof(SetTemperature), 0);
            drySetTemperature = CreateStatusValue(nameof(SetTemperature), 0);
            autoSetTemperature = CreateStatusValue(nameof(SetTemperature), 0);
            autoCoolSetTemperature = CreateStatusValue(nameof(AutoCoolSetTemperature), 0);
            autoHeatSetTemperature = CreateStatusValue(nameof(AutoHeatSetTemperature), 0);
            airTemperature = CreateStatusValue(nameof(AirTemperature), 0);
            coolSpeed = CreateStatusValue(nameof(Speed), FanSpeed.L);
            heatSpeed = CreateStatusValue(nameof(Speed), FanSpeed.L);
            drySpeed = CreateStatusValue(nameof(Speed), FanSpeed.L);
            autoSpeed = CreateStatusValue(nameof(Speed), FanSpeed.L);
            fanSpeed = CreateStatusValue(nameof(Speed), FanSpeed.L);
            fanShift = CreateStatusValue(nameof(FanShift), false);
            coolLouver = CreateStatusValue(nameof(Louver), Louver.F1);
            heatLouver = CreateStatusValue(nameof(Louver), Louver.F1);
            dryLouver = CreateStatusValue(nameof(Louver), Louver.F1);
            autoLouver = CreateStatusValue(nameof(Louver), Louver.F1);
            fanLouver = CreateStatusValue(nameof(Louver), Louver.F1);
            coolMinTemperature = CreateStatusValue(nameof(MinTemperature), 0);
            coolMaxTemperature = CreateStatusValue(nameof(MaxTemperature), 0);
            heatMinTemperature = CreateStatusValue(nameof(MinTemperature), 0);
            heatMaxTemperature = CreateStatusValue(nameof(MaxTemperature), 0);
            dryMinTemperature = CreateStatusValue(nameof(MinTemperature), 0);
            dryMaxTemperature = CreateStatusValue(nameof(MaxTemperature), 0);
            autoMinTemperature = CreateStatusValue(nameof(MinTemperature), 0);
            autoMaxTemperature = CreateStatusValue(nameof(MaxTemperature), 0);
            inhibitOnOff = CreateStatusValue(nameof(InhibitOnOff), false);
            inhibitMode = CreateStatusValue(nameof(InhibitMode), false);
            inhibitTemperature = CreateStatusValue(nameof(InhibitTemperature), false);
            masterScheduleId = CreateStatusValue(nameof(MasterScheduleId), (int?)null);
            filterSign = CreateStatusValue(nameof(FilterSign), false);
            alarmCode = CreateStatusValue(nameof(AlarmCode), "");
        }

        #region 変更の必要あり

        public bool IsDrive
        {
            get => isDrive.Value;
            set
            {
                if (isDrive.Value == value)
                {
                    return;
                }
                // Shared edit sequence used by most setters. It records the edit, starts or
                // extends the accepting period (which cancels any pending delayed clear), then
                // notifies OperationChanged subscribers. An equal value returns early, so none of
                // this runs.
                isDrive.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        public RunMode Mode
        {
            get => mode.Value;
            set
            {
                if (mode.Value == value)
                {
                    return;
                }
                // Moving between two modes that both report IsAuto() is ignored. GetSendMode sends
                // any such mode as RunMode.Auto, so the move has no effect on what is sent.
                if (mode.Value.IsAuto() && value.IsAuto())
                {
                    return;
                }
                mode.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
                // A new mode swaps the slot behind each mode-dependent property, so their
                // notifications are raised even though their own fields did not change.
                RaisePropertyChanged(nameof(SetTemperature));
                RaisePropertyChanged(nameof(MinTemperature));
                RaisePropertyChanged(nameof(MaxTemperature));
                RaisePropertyChanged(nameof(Speed));
                RaisePropertyChanged(nameof(Louver));
                RaisePropertyChanged(nameof(IsAutoCool));
            }
        }

        /// <summary>
        /// The stored int is cast straight to the enum, with no check that it is a defined member.
        /// </summary>
        public RunModeProprieties ModePropriety => (RunModeProprieties)modePropriety.Value;

        public int? SetTemperature
        {
            get => GetSetTemperature()?.Value;
            set
            {
                // GetSetTemperature returns null for Fan, NoUse and any other mode without a
                // setpoint. The getter then yields null and the setter does nothing.
                var current = GetSetTemperature();
                if (current == null)
                {
                    return;
                }
                if (current.Value == value)
                {
                    return;
                }
                current.SetOperation(value.Value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        /// <summary>
        /// Unlike SetTemperature, this edits the auto-mode heating setpoint regardless of the
        /// current Mode. AsSendDto sends it together with AutoCoolSetTemperature.
        /// </summary>
        public int? AutoHeatSetTemperature
        {
            get => autoHeatSetTemperature.Value;
            set
            {
                if (autoHeatSetTemperature.Value == value)
                {
                    return;
                }
                autoHeatSetTemperature.SetOperation(value.Value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        public int? AutoCoolSetTemperature
        {
            get => autoCoolSetTemperature.Value;
            set
            {
                if (autoCoolSetTemperature.Value == value)
                {
                    return;
                }
                autoCoolSetTemperature.SetOperation(value.Value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        public int AirTemperature => airTemperature.Value;

        /// <summary>
        /// Reads and writes go through GetSpeed. In NoUse mode that is a new value held in no
        /// field, so a write there is not kept. A mode outside the switch throws
        /// InvalidOperationException.
        /// </summary>
        public FanSpeed Speed
        {
            get => GetSpeed().Value;
            set
            {
                var target = GetSpeed();
                if (target.Value == value)
                {
                    return;
                }
                target.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        public bool FanShift => fanShift.Value;

        /// <summary>
        /// Same slot selection as Speed, through GetLouver.
        /// </summary>
        public Louver Louver
        {
            get => GetLouver().Value;
            set
            {
                var target = GetLouver();
                if (target.Value == value)
                {
                    return;
                }
                target.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        /// <summary>
        /// Auto and Auto_Cool share the auto limits. Fan, NoUse and other modes have no limit and
        /// yield null. MaxTemperature below mirrors this.
        /// </summary>
        public int? MinTemperature
            => Mode switch
            {
                RunMode.Cool => coolMinTemperature.Value,
                RunMode.Heat => heatMinTemperature.Value,
                RunMode.Dry => dryMinTemperature.Value,
                RunMode.Auto or RunMode.Auto_Cool => autoMinTemperature.Value,
                _ => (int?)null
            };

        public int? MaxTemperature
            => Mode switch
            {
                RunMode.Cool => coolMaxTemperature.Value,
                RunMode.Heat => heatMaxTemperature.Value,
                RunMode.Dry => dryMaxTemperature.Value,
                RunMode.Auto or RunMode.Auto_Cool => autoMaxTemperature.Value,
                _ => (int?)null
            };

        /// <summary>
        /// Combines the three inhibit flags onto Enable. For example, InhibitOnOff and
        /// InhibitTemperature set give Enable | Inhi_R | Inhi_T. AsSendDto uses it directly.
        /// </summary>
        public Inhibit? Inhibit
        {
            get
            {
                var inhibit = Scalable.Inhibit.Enable;
                if (InhibitOnOff)
                {
                    inhibit |= Scalable.Inhibit.Inhi_R;
                }
                if (InhibitMode)
                {
                    inhibit |= Scalable.Inhibit.Inhi_M;
                }
                if (InhibitTemperature)
                {
                    inhibit |= Scalable.Inhibit.Inhi_T;
                }
                // Null means "leave inhibit alone": the combined value is returned only when at
                // least one of the three flags reports IsChanged.
                if (inhibitOnOff.IsChanged || inhibitMode.IsChanged || inhibitTemperature.IsChanged)
                {
                    return inhibit;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool InhibitOnOff
        {
            get => inhibitOnOff.Value;
            set
            {
                if (inhibitOnOff.Value == value)
                {
                    return;
                }
                inhibitOnOff.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        public bool InhibitMode
        {
            get => inhibitMode.Value;
            set
            {
                if (inhibitMode.Value == value)
                {
                    return;
                }
                inhibitMode.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        public bool InhibitTemperature
        {
            get => inhibitTemperature.Value;
            set
            {
                if (inhibitTemperature.Value == value)
                {
                    return;
                }
                inhibitTemperature.SetOperation(value);
                BeginAcception();
                RaiseOperationChanged();
            }
        }

        /// <summary>
        /// MasterScheduleId, FilterSign and AlarmCode record an edit and raise OperationChanged but
        /// do not call BeginAcception. ClearOperation does not reset them either.
        /// </summary>
        public int? MasterScheduleId
        {
            get => masterScheduleId.Value;
            set {
                if (masterScheduleId.Value == value)
                {
                    return;
                }
                masterScheduleId.SetOperation(value);
                RaiseOperationChanged();
            }
        }

        public bool FilterSign
        {
            get => filterSign.Value;
            set
            {
                if (filterSign.Value == value)
                {
                    return;
                }
                filterSign.SetOperation(value);
                RaiseOperationChanged();
            }
        }

        public string AlarmCode
        {
            get => alarmCode.Value;
            set
            {
                if (alarmCode.Value == value)
                {
                    return;
                }
                alarmCode.SetOperation(value);
                RaiseOperationChanged();
            }
        }

        /// <summary>
        /// The setter is private. Only the acceptance methods and ResetOnOffFlag change it.
        /// </summary>
        public bool IsAccepting
        {
            get => isAccepting;
            private set
            {
                if (isAccepting == value)
                {
                    return;
                }
                isAccepting = value;
                RaisePropertyChanged(nameof(IsAccepting));
            }
        }

        public bool IsLocking
        {
            get => isLocking;
            set
            {
                if (isLocking == value)
                {
                    return;
                }
                isLocking = value;
                RaisePropertyChanged(nameof(IsLocking));
            }
        }

        /// <summary>
        /// Update sets this from the raw reported mode, including for DxCoilDdc units whose stored
        /// mode is forced to NoUse. The Mode setter raises its notification as well.
        /// </summary>
        public bool IsAutoCool
        {
            get => isAutoCool;
            set
            {
                if (isAutoCool == value)
                {
                    return;
                }
                isAutoCool = value;
                RaisePropertyChanged(nameof(IsAutoCool));
            }
        }

        /// <summary>
        /// Raised after any edit through a public setter, not for values written by Update or
        /// ApplyConfig.
        /// </summary>
        public event EventHandler OperationChanged;

        protected virtual void RaiseOperationChanged()
        {
            // Copying the delegate first means a handler unsubscribing on another thread between
            // the null check and Invoke cannot cause a NullReferenceException.
            EventHandler eh = OperationChanged;
            eh?.Invoke(this, EventArgs.Empty);
        }

        #endregion //変更の必要あり

        #region 変更の必要なし

        /// <summary>
        /// Applies a device status snapshot. A null DTO field leaves the stored value as it is. The
        /// exceptions are on/off, alarm code and (for non-DxCoilDdc units) the master schedule id,
        /// which are always overwritten. With force set, pending edits are dropped at once.
        /// Otherwise they are dropped at the end unless an edit is in progress.
        /// </summary>
        public void Update(AcUnitDto status, bool force, UnitType unitType)
        {

            bool dxCoilDdcFlg = unitType.Equals(UnitType.DxCoilDdc);

            lock (syncObject)
            {
                // Any OnOff other than RunStop.On, including a missing one, stores false.
                isDrive.SetCurrent(status.OnOff == RunStop.On);
                if (status.Mode != null)
                {
                    // For DxCoilDdc units the reported mode is discarded and NoUse is stored. Then
                    // SetTemperature reads null, and Speed and Louver use throwaway values.
                    mode.SetCurrent(dxCoilDdcFlg == false ? status.Mode.Value : RunMode.NoUse);
                    IsAutoCool = status.Mode.Value == RunMode.Auto_Cool;
                }
                if (status.ModePropriety != null)
                {
                    modePropriety.SetCurrent(status.ModePropriety.Value);
                }
                // Limits are stored before the setpoints because the clamps below read the stored
                // min/max. A status carrying a new range and a new setpoint is then bounded by the
                // new range.
                if (status.CoolMinValue != null)
                {
                    coolMinTemperature.SetCurrent(status.CoolMinValue.Value);
                }
                if (status.CoolMaxValue != null)
                {
                    coolMaxTemperature.SetCurrent(status.CoolMaxValue.Value);
                }
                if (status.HeatMinValue != null)
                {
                    heatMinTemperature.SetCurrent(status.HeatMinValue.Value);
                }
                if (status.HeatMaxValue != null)
                {
                    heatMaxTemperature.SetCurrent(status.HeatMaxValue.Value);
                }
                if (status.DryMinValue != null)
                {
                    dryMinTemperature.SetCurrent(status.DryMinValue.Value);
                }
                if (status.DryMaxValue != null)
                {
                    dryMaxTemperature.SetCurrent(status.DryMaxValue.Value);
                }
                if (status.AutoMinValue != null)
                {
                    autoMinTemperature.SetCurrent(status.AutoMinValue.Value);
                }
                if (status.AutoMaxValue != null)
                {
                    autoMaxTemperature.SetCurrent(status.AutoMaxValue.Value);
                }
                if (status.CoolTemperature != null)
                {
                    // The setpoint is bounded by the stored limits for its mode, and
                    // GetValueOrDefault turns a null Clamp result into 0.
                    coolSetTemperature.SetCurrent(status.CoolTemperature.Clamp(coolMinTemperature.Value, coolMaxTemperature.Value).GetValueOrDefault());
                }
                if (status.HeatTemperature != null)
                {
                    heatSetTemperature.SetCurrent(status.HeatTemperature.Clamp(heatMinTemperature.Value, heatMaxTemperature.Value).GetValueOrDefault());
                }
                if (status.DryTemperature != null)
                {
                    drySetTemperature.SetCurrent(status.DryTemperature.Clamp(dryMinTemperature.Value, dryMaxTemperature.Value).GetValueOrDefault());
                }
                if (status.AutoTemperature != null)
                {
                    autoSetTemperature.SetCurrent(status.AutoTemperature.Clamp(autoMinTemperature.Value, autoMaxTemperature.Value).GetValueOrDefault());
                }
                // The auto cool/heat pair is applied only when both values arrive, because each
                // one bounds the other.
                if ((status.AutoCoolTemperature != null) && (status.AutoHeatTemperature != null))
                {
                    // The heat setpoint raises the floor for cooling, and the cool setpoint lowers
                    // the ceiling for heating. With autoMin 18, autoMax 30, heat 24 and cool 22,
                    // minTemperature is max(24,18)=24 and maxTemperature is min(22,30)=22.
                    int minTemperature = Math.Max(status.AutoHeatTemperature.Value, autoMinTemperature.Value);
                    int maxTemperature = Math.Min(status.AutoCoolTemperature.Value, autoMaxTemperature.Value);
                    autoCoolSetTemperature.SetCurrent(status.AutoCoolTemperature.Clamp(minTemperature, autoMaxTemperature.Value).GetValueOrDefault());
                    autoHeatSetTemperature.SetCurrent(status.AutoHeatTemperature.Clamp(autoMinTemperature.Value, maxTemperature).GetValueOrDefault());
                }
                if (status.CoolSpeed != null)
                {
                    coolSpeed.SetCurrent(status.CoolSpeed.Value);
                }
                if (status.HeatSpeed != null)
                {
                    heatSpeed.SetCurrent(status.HeatSpeed.Value);
                }
                if (status.DrySpeed != null)
                {
                    drySpeed.SetCurrent(status.DrySpeed.Value);
                }
                if (status.AutoSpeed != null)
                {
                    autoSpeed.SetCurrent(status.AutoSpeed.Value);
                }
                if (status.FanSpeed != null)
                {
                    fanSpeed.SetCurrent(status.FanSpeed.Value);
                }
                if (status.CoolLouver != null)
                {
                    coolLouver.SetCurrent(status.CoolLouver.Value);
                }
                if (status.HeatLouver != null)
                {
                    heatLouver.SetCurrent(status.HeatLouver.Value);
                }
                if (status.DryLouver != null)
                {
                    dryLouver.SetCurrent(status.DryLouver.Value);
                }
                if (status.AutoLouver != null)
                {
                    autoLouver.SetCurrent(status.AutoLouver.Value);
                }
                if (status.FanLouver != null)
                {
                    fanLouver.SetCurrent(status.FanLouver.Value);
                }
                if (status.Inhibit != null)
                {
                    inhibitOnOff.SetCurrent(status.Inhibit.Value.HasFlag(Scalable.Inhibit.Inhi_R));
                    inhibitMode.SetCurrent(status.Inhibit.Value.HasFlag(Scalable.Inhibit.Inhi_M));
                    inhibitTemperature.SetCurrent(status.Inhibit.Value.HasFlag(Scalable.Inhibit.Inhi_T));
                }
                // Only non-DxCoilDdc units copy the schedule id, and the copy is unconditional, so
                // a null in the status clears it.
                if (dxCoilDdcFlg == false)
                {
                    masterScheduleId.SetCurrent(status.MasterScheduleId);
                }
                if (status.FilterSign != null)
                {
                    filterSign.SetCurrent(status.FilterSign.Value);
                }
                alarmCode.SetCurrent(status.Alarm);
                // EndAcception() with its default zero TimeSpan clears all pending edits
                // immediately. The lock it takes is re-entrant on this thread. The air temperature
                // and fan-shift updates below still run afterwards.
                if (force)
                {
                    EndAcception();
                }
                if (status.AirTemperature != null)
                {
                    airTemperature.SetCurrent(status.AirTemperature.Value);
                }
                if (status.AddFunc != null)
                {
                    fanShift.SetCurrent(((AddFunc)status.AddFunc.Value).HasFlag(AddFunc.Shift));
                }
                // Pending edits survive a status update only while a user edit is in progress.
                // Otherwise the reported values become the only state.
                if (IsAccepting == false)
                {
                    ClearOperation();
                }
            }
        }

        /// <summary>
        /// Covers the mode, setpoint, speed, louver, limit and inhibit values. isDrive is included
        /// here, and ClearOnOffOperation can also clear it alone. The air temperature, fan shift,
        /// schedule, filter and alarm values are not touched here.
        /// </summary>
        private void ClearOperation()
        {
            isDrive.ClearOperation();
            mode.ClearOperation();
            modePropriety.ClearOperation();
            coolSetTemperature.ClearOperation();
            heatSetTemperature.ClearOperation();
            drySetTemperature.ClearOperation();
            autoSetTemperature.ClearOperation();
            autoCoolSetTemperature.ClearOperation();
            autoHeatSetTemperature.ClearOperation();
            coolSpeed.ClearOperation();
            heatSpeed.ClearOperation();
            drySpeed.ClearOperation();
            autoSpeed.ClearOperation();
            fanSpeed.ClearOperation();
            coolLouver.ClearOperation();
            heatLouver.ClearOperation();
            dryLouver.ClearOperation();
            autoLouver.ClearOperation();
            fanLouver.ClearOperation();
            coolMinTemperature.ClearOperation();
            coolMaxTemperature.ClearOperation();
            heatMinTemperature.ClearOperation();
            heatMaxTemperature.ClearOperation();
            dryMinTemperature.ClearOperation();
            dryMaxTemperature.ClearOperation();
            autoMinTemperature.ClearOperation();
            autoMaxTemperature.ClearOperation();
            inhibitOnOff.ClearOperation();
            inhibitMode.ClearOperation();
            inhibitTemperature.ClearOperation();
        }

        /// <summary>
        /// Calls ResetChangeFlag on the same set of values that ClearOperation covers. IsAccepting
        /// is left unchanged.
        /// </summary>
        public void ResetChangeFlag()
        {
            isDrive.ResetChangeFlag();
            mode.ResetChangeFlag();
            modePropriety.ResetChangeFlag();
            coolSetTemperature.ResetChangeFlag();
            heatSetTemperature.ResetChangeFlag();
            drySetTemperature.ResetChangeFlag();
            autoSetTemperature.ResetChangeFlag();
            autoCoolSetTemperature.ResetChangeFlag();
            autoHeatSetTemperature.ResetChangeFlag();
            coolSpeed.ResetChangeFlag();
            heatSpeed.ResetChangeFlag();
            drySpeed.ResetChangeFlag();
            autoSpeed.ResetChangeFlag();
            fanSpeed.ResetChangeFlag();
            coolLouver.ResetChangeFlag();
            heatLouver.ResetChangeFlag();
            dryLouver.ResetChangeFlag();
            autoLouver.ResetChangeFlag();
            fanLouver.ResetChangeFlag();
            coolMinTemperature.ResetChangeFlag();
            coolMaxTemperature.ResetChangeFlag();
            heatMinTemperature.ResetChangeFlag();
            heatMaxTemperature.ResetChangeFlag();
            dryMinTemperature.ResetChangeFlag();
            dryMaxTemperature.ResetChangeFlag();
            autoMinTemperature.ResetChangeFlag();
            autoMaxTemperature.ResetChangeFlag();
            inhibitOnOff.ResetChangeFlag();
            inhibitMode.ResetChangeFlag();
            inhibitTemperature.ResetChangeFlag();
        }

        /// <summary>
        /// Drops only the on/off change. Acceptance then continues only if some other mode,
        /// setpoint, speed, louver or inhibit value still reports IsChanged. The min/max limits do
        /// not count.
        /// </summary>
        public void ResetOnOffFlag()
        {
            isDrive.ResetChangeFlag();
            IsAccepting = isDrive.IsChanged ||
                          mode.IsChanged ||
                          modePropriety.IsChanged ||
                          coolSetTemperature.IsChanged ||
                          heatSetTemperature.IsChanged ||
                          drySetTemperature.IsChanged ||
                          autoSetTemperature.IsChanged ||
                          autoCoolSetTemperature.IsChanged ||
                          autoHeatSetTemperature.IsChanged ||
                          coolSpeed.IsChanged ||
                          heatSpeed.IsChanged ||
                          drySpeed.IsChanged ||
                          autoSpeed.IsChanged ||
                          fanSpeed.IsChanged ||
                          coolLouver.IsChanged ||
                          heatLouver.IsChanged ||
                          dryLouver.IsChanged ||
                          autoLouver.IsChanged ||
                          fanLouver.IsChanged ||
                          inhibitOnOff.IsChanged ||
                          inhibitMode.IsChanged ||
                          inhibitTemperature.IsChanged;
        }

        /// <summary>
        /// Clears only the on/off edit and leaves IsAccepting and every other value as they are.
        /// </summary>
        public void ClearOnOffOperation()
        {
            isDrive.ClearOperation();
        }

        private void BeginAcception()
        {
            lock (syncObject)
            {
                // Cancels a delayed clear from EndAcception, CheckAcception or
                // ClearOperationAfter. Even if that timer had already fired, its callback would
                // see IsAccepting true and skip the clear.
                keepTimer?.Dispose();
                IsAccepting = true;
            }
        }

        /// <summary>
        /// Ends the accepting period. With the default zero TimeSpan, edits are cleared at once.
        /// Otherwise the clear is scheduled on an Rx timer that fires once after keepTime.
        /// </summary>
        public void EndAcception(TimeSpan keepTime = new TimeSpan())
        {
            lock (syncObject)
            {
                IsAccepting = false;
                if (keepTime.Ticks == 0)
                {
                    ClearOperation();
                    return;
                }
                // Observable.Timer runs the callback on a scheduler thread, so the callback goes
                // through ClearOperationUnlessAccepting to take the lock and re-check for a newer
                // edit.
                keepTimer = Observable.Timer(keepTime)
                                      .Subscribe(_ =>
                                      {
                                          ClearOperationUnlessAccepting();
                                      });
            }
        }

        /// <summary>
        /// Its body is the same as EndAcception: it ends acceptance and clears edits now or after
        /// keepTime.
        /// </summary>
        public void CheckAcception(TimeSpan keepTime = new TimeSpan())
        {
            lock (syncObject)
            {
                IsAccepting = false;
                if (keepTime.Ticks == 0)
                {
                    ClearOperation();
                    return;
                }
                keepTimer = Observable.Timer(keepTime)
                                      .Subscribe(_ =>
                                      {
                                          ClearOperationUnlessAccepting();
                                      });
            }
        }

        public void ToggleAutoOrFixedFanSpeed()
        {
            if (Speed == FanSpeed.Auto)
            {
                // Leaving Auto picks the fixed speed that FanSpeed.Auto.Next gives for the current
                // FanShift. Either branch goes through the Speed setter, so it begins acceptance
                // and raises OperationChanged.
                Speed = FanSpeed.Auto.Next(FanShift);
            }
            else
            {
                Speed = FanSpeed.Auto;
            }
        }

        public void ToggleLouverSwing()
        {
            // Same toggle for the louver. Leaving Swing uses the position that Louver.Swing.Next
            // gives for the current Mode.
            if (Louver == Louver.Swing)
            {
                Louver = Louver.Swing.Next(Mode);
            }
            else
            {
                Louver = Louver.Swing;
            }
        }

        /// <summary>
        /// Applies new per-mode limits from configDto. For each mode whose min and max are both
        /// present, it writes the limits and the re-clamped setpoint as both reported and edited
        /// values. It also writes each clamped setpoint back into configDto, which the caller then
        /// holds.
        /// </summary>
        public void ApplyConfig(AcUnitDto configDto, AcUnitDto statusDto)
        {
            lock (syncObject)
            {
                if (configDto.CoolMinValue != null && configDto.CoolMaxValue != null)
                {
                    coolMinTemperature.SetCurrent(configDto.CoolMinValue.Value);
                    // Writing both SetCurrent and SetOperation with the same number keeps the
                    // reported and edited values in step for the new limits.
                    coolMinTemperature.SetOperation(configDto.CoolMinValue.Value);
                    coolMaxTemperature.SetCurrent(configDto.CoolMaxValue.Value);
                    coolMaxTemperature.SetOperation(configDto.CoolMaxValue.Value);
                    // The current setpoint comes from statusDto, not from the stored value, and is
                    // bounded by the new limits just stored.
                    var coolTemperature = statusDto.CoolTemperature.Clamp(coolMinTemperature.Value, coolMaxTemperature.Value).Value;
                    coolSetTemperature.SetCurrent(coolTemperature);
                    coolSetTemperature.SetOperation(coolTemperature);
                    configDto.CoolTemperature = coolTemperature;
                }
                if (configDto.HeatMinValue != null && configDto.HeatMaxValue != null)
                {
                    heatMinTemperature.SetCurrent(configDto.HeatMinValue.Value);
                    heatMinTemperature.SetOperation(configDto.HeatMinValue.Value);
                    heatMaxTemperature.SetCurrent(configDto.HeatMaxValue.Value);
                    heatMaxTemperature.SetOperation(configDto.HeatMaxValue.Value);
                    var heatTemperature = statusDto.HeatTemperature.Clamp(heatMinTemperature.Value, heatMaxTemperature.Value).Value;
                    heatSetTemperature.SetCurrent(heatTemperature);
                    heatSetTemperature.SetOperation(heatTemperature);
                    configDto.HeatTemperature = heatTemperature;
                }
                if (configDto.DryMinValue != null && configDto.DryMaxValue != null)
                {
                    dryMinTemperature.SetCurrent(configDto.DryMinValue.Value);
                    dryMinTemperature.SetOperation(configDto.DryMinValue.Value);
                    dryMaxTemperature.SetCurrent(configDto.DryMaxValue.Value);
                    dryMaxTemperature.SetOperation(configDto.DryMaxValue.Value);
                    var dryTemperature = statusDto.DryTemperature.Clamp(dryMinTemperature.Value, dryMaxTemperature.Value).Value;
                    drySetTemperature.SetCurrent(dryTemperature);
                    drySetTemperature.SetOperation(dryTemperature);
                    configDto.DryTemperature = dryTemperature;
                }
                if (configDto.AutoMinValue != null && configDto.AutoMaxValue != null)
                {
                    autoMinTemperature.SetCurrent(configDto.AutoMinValue.Value);
                    autoMinTemperature.SetOperation(configDto.AutoMinValue.Value);
                    autoMaxTemperature.SetCurrent(configDto.AutoMaxValue.Value);
                    autoMaxTemperature.SetOperation(configDto.AutoMaxValue.Value);
                    var autoTemperature = statusDto.AutoTemperature.Clamp(autoMinTemperature.Value, autoMaxTemperature.Value).Value;
                    autoSetTemperature.SetCurrent(autoTemperature);
                    autoSetTemperature.SetOperation(autoTemperature);
                    configDto.AutoTemperature = autoTemperature;
                    // Same mutual bounding as in Update. With autoMin 16, autoMax 32, heat 20 and
                    // cool 26, the cool setpoint is bounded to 20..32 and the heat setpoint to
                    // 16..26.
                    int minTemperature = Math.Max(statusDto.AutoHeatTemperature.Value, autoMinTemperature.Value);
                    var autoCoolTemperature = statusDto.AutoCoolTemperature.Clamp(minTemperature, autoMaxTemperature.Value).Value;
                    int maxTemperature = Math.Min(statusDto.AutoCoolTemperature.Value, autoMaxTemperature.Value);
                    var autoHeatTemperature = statusDto.AutoHeatTemperature.Clamp(autoMinTemperature.Value, maxTemperature).Value;
                    autoCoolSetTemperature.SetCurrent(autoCoolTemperature);
                    autoCoolSetTemperature.SetOperation(autoCoolTemperature);
                    autoHeatSetTemperature.SetCurrent(autoHeatTemperature);
                    autoHeatSetTemperature.SetOperation(autoHeatTemperature);
                    configDto.AutoCoolTemperature = autoCoolTemperature;
                    configDto.AutoHeatTemperature = autoHeatTemperature;
                }
            }
            // This check runs outside the lock. With no edit in progress, the config edits are
            // cleared after DeemedTimes instead of being left pending.
            if (IsAccepting == false)
            {
                ClearOperationAfter(DeemedTimes);   //StatusEditのDispose時にEndAcception()しきれない場合を考慮。
            }
        }

        private void ClearOperationAfter(TimeSpan keepTime)
        {
            lock (syncObject)
            {
                // Replaces any earlier pending clear, so only the latest delay applies.
                keepTimer?.Dispose();
                keepTimer = Observable.Timer(keepTime)
                                      .Subscribe(_ =>
                                      {
                                          ClearOperationUnlessAccepting();     // 操作保持時間が過ぎたら、操作を終了する
                                      });
            }
        }

        /// <summary>
        /// The delayed clears run on a timer thread: they take the lock, and skip the clear once a
        /// new edit has begun.
        /// </summary>
        private void ClearOperationUnlessAccepting()
        {
            lock (syncObject)
            {
                if (IsAccepting == false)
                {
                    ClearOperation();
                }
            }
        }

        /// <summary>
        /// Builds a partial update in which each field is set only when its value reports
        /// IsChanged, and null otherwise.
        /// </summary>
        public AcUnitDto AsSendDto()
            => new AcUnitDto
            {
                OnOff = isDrive.IsChanged ? (isDrive.Value ? RunStop.On : RunStop.Off) : (RunStop?)null,
                Mode = GetSendMode(),
                ModePropriety = modePropriety.IsChanged ? (int)ModePropriety : (int?)null,
                CoolTemperature = coolSetTemperature.IsChanged ? coolSetTemperature.Value : (int?)null,
                HeatTemperature = heatSetTemperature.IsChanged ? heatSetTemperature.Value : (int?)null,
                DryTemperature = drySetTemperature.IsChanged ? drySetTemperature.Value : (int?)null,
                AutoTemperature = autoSetTemperature.IsChanged ? autoSetTemperature.Value : (int?)null,
                AutoCoolTemperature = autoCoolSetTemperature.IsChanged || autoHeatSetTemperature.IsChanged ? autoCoolSetTemperature.Value : (int?)null,
                AutoHeatTemperature = autoCoolSetTemperature.IsChanged || autoHeatSetTemperature.IsChanged ? autoHeatSetTemperature.Value : (int?)null,
                CoolSpeed = coolSpeed.IsChanged ? coolSpeed.Value : (FanSpeed?)null,
                HeatSpeed = heatSpeed.IsChanged ? heatSpeed.Value : (FanSpeed?)null,
                DrySpeed = drySpeed.IsChanged ? drySpeed.Value : (FanSpeed?)null,
                AutoSpeed = autoSpeed.IsChanged ? autoSpeed.Value : (FanSpeed?)null,
                FanSpeed = fanSpeed.IsChanged ? fanSpeed.Value : (FanSpeed?)null,
                CoolLouver = coolLouver.IsChanged ? coolLouver.Value : (Louver?)null,
                HeatLouver = heatLouver.IsChanged ? heatLouver.Value : (Louver?)null,
                DryLouver = dryLouver.IsChanged ? dryLouver.Value : (Louver?)null,
                AutoLouver = autoLouver.IsChanged ? autoLouver.Value : (Louver?)null,
                FanLouver = fanLouver.IsChanged ? fanLouver.Value : (Louver?)null,
                Inhibit = Inhibit
            };

        /// <summary>
        /// Sends all six setpoints unconditionally, whether or not they changed.
        /// </summary>
        public AcUnitDto AsSendDtoForConfig()
            => new AcUnitDto
            {
                CoolTemperature = coolSetTemperature.Value,
                HeatTemperature = heatSetTemperature.Value,
                DryTemperature = drySetTemperature.Value,
                AutoTemperature = autoSetTemperature.Value,
                AutoCoolTemperature = autoCoolSetTemperature.Value,
                AutoHeatTemperature = autoHeatSetTemperature.Value
            };

        public AcUnitDto AsSendFilterResetDto()
        {
            // The filter sign is cleared locally before the reset request is returned, so the UI
            // shows it off without waiting for the next Update.
            filterSign.SetCurrent(false);
            filterSign.ClearOperation();
            return new AcUnitDto() { FilterSignReset = true };
        }

        public AcUnitDto AsSendAlarmResetDto()
        {
            // The same local clear is done for the alarm code, which becomes an empty string.
            alarmCode.SetCurrent(string.Empty);
            alarmCode.ClearOperation();
            return new AcUnitDto() { AlarmReset = true };
        }

        /// <summary>
        /// Has no local side effect; it only builds the reset request.
        /// </summary>
        public AcUnitDto AsSendForcedThermoOffResetDto()
            => new AcUnitDto() { ForcedThermoOffReset = true };

        /// <summary>
        /// Picks the setpoint slot for the current Mode. Auto and Auto_Cool share one slot. Any
        /// other mode returns null.
        /// </summary>
        private StatusValue<int> GetSetTemperature()
            => Mode switch
            {
                RunMode.Cool => coolSetTemperature,
                RunMode.Heat => heatSetTemperature,
                RunMode.Dry => drySetTemperature,
                RunMode.Auto or RunMode.Auto_Cool => autoSetTemperature,
                _ => null
            };

        /// <summary>
        /// NoUse gets a freshly created value on every call. Unlike GetSetTemperature, an unlisted
        /// mode throws instead of returning null.
        /// </summary>
        private StatusValue<FanSpeed> GetSpeed()
            => Mode switch
            {
                RunMode.NoUse => CreateStatusValue("DummyFanSpeed", FanSpeed.HH),
                RunMode.Cool => coolSpeed,
                RunMode.Heat => heatSpeed,
                RunMode.Dry => drySpeed,
                RunMode.Fan => fanSpeed,
                RunMode.Auto or RunMode.Auto_Cool => autoSpeed,
                _ => throw new InvalidOperationException($"対応していない運転モード {Mode} が指定されています。")
            };

        private StatusValue<Louver> GetLouver()
            => Mode switch
            {
                RunMode.NoUse => CreateStatusValue("DummyLouver", Louver.Stop),
                RunMode.Cool => coolLouver,
                RunMode.Heat => heatLouver,
                RunMode.Dry => dryLouver,
                RunMode.Auto or RunMode.Auto_Cool => autoLouver,
                RunMode.Fan => fanLouver,
                _ => throw new InvalidOperationException($"対応していない運転モード {Mode} が指定されています。")
            };

        /// <summary>
        /// Mode is sent whenever the mode itself or any per-mode setpoint, speed or louver changed.
        /// Any mode for which IsAuto() is true is sent as RunMode.Auto. If only on/off or inhibit
        /// changed, Mode stays null.
        /// </summary>
        private RunMode? GetSendMode()
            => mode.IsChanged ||
               coolSetTemperature.IsChanged ||
               heatSetTemperature.IsChanged ||
               drySetTemperature.IsChanged ||
               autoSetTemperature.IsChanged ||
               autoCoolSetTemperature.IsChanged ||
               autoHeatSetTemperature.IsChanged ||
               coolSpeed.IsChanged ||
               heatSpeed.IsChanged ||
               drySpeed.IsChanged ||
               autoSpeed.IsChanged ||
               fanSpeed.IsChanged ||
               coolLouver.IsChanged ||
               heatLouver.IsChanged ||
               dryLouver.IsChanged ||
               autoLouver.IsChanged ||
               fanLouver.IsChanged ? (mode.Value.IsAuto() ? RunMode.Auto : mode.Value) : (RunMode?)null;

        #endregion //変更の必要なし
    }
}
