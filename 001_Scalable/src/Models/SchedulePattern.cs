/*
 * Holds one entry of a weekly schedule as an editable model. Each setting lives in a StatusValue
 * that keeps a confirmed value plus an optional pending edit, and the public properties read and
 * write the pending side. The constructor fills the values from a WeeklyMasterScheduleDto,
 * converting day and time to local form only for a registered entry. AsSendDto builds the outgoing
 * DTO and runs day and time through the UTC conversions in every case. Determine commits all
 * pending edits, Discard drops them, and IsChanged reports whether any value was edited.
 */
using System;
using Scalable.Dtos;
using Scalable.Extensions;
using Scalable.Utilities;

namespace Scalable.Models
{
    public class SchedulePattern : NotificationObject, ISchedulePattern
    {
        /// <summary>
        /// Each field pairs a confirmed value with a pending edit. The name passed to
        /// CreateStatusValue matches the public property, so relayed events update that property's
        /// bindings.
        /// </summary>
        private StatusValue<DayOfSchedule> dayOfSchedule;
        private StatusValue<TimeSpan> time;
        private StatusValue<PatternRunStop> onOff;
        private StatusValue<PatternRunMode> mode;
        private StatusValue<Option<int>> setTemperature;
        private StatusValue<Option<Inhibit>> inhibitValue;
        private StatusValue<Option<ReturnBackSetting>> returnBackSetting;
        private StatusValue<PatternSave> save;
        private StatusValue<PatternVentilationMode> ventilationMode;
        private StatusValue<PatternVentilationRunStop> ventilationOnOff;
        private bool isRegistered;

        public SchedulePattern(WeeklyMasterScheduleDto weekly, bool isRegistered)
        {
            this.No = weekly.No;
            this.isRegistered = isRegistered;

            // For a registered entry, the day is computed from both the stored time and the stored
            // day, so day and time are converted as a pair. An unregistered entry casts the raw
            // day number as it is.
            this.dayOfSchedule = this.CreateStatusValue("DayOfSchedule", isRegistered ? weekly.Time.ToLocalDayOfSchedule(weekly.DayOfSchedule) : (DayOfSchedule)weekly.DayOfSchedule);
            this.time = this.CreateStatusValue("Time", isRegistered ? weekly.Time.ToLocalTimeSpan() : weekly.Time);
            this.onOff = this.CreateStatusValue("OnOff", weekly.OnOff.ToPattern());
            this.mode = this.CreateStatusValue("Mode", weekly.Mode.ToPattern());
            // Nullable DTO values are wrapped in Option here. AsSendDto turns them back into
            // nullables, with an empty Option becoming null.
            this.setTemperature = this.CreateStatusValue("SetTemperature", Option.Create(weekly.SetTemperature));
            this.inhibitValue = this.CreateStatusValue("InhibitValue", Option.Create(weekly.Inhibit));
            this.returnBackSetting = this.CreateStatusValue("ReturnBackSetting", this.CreateReturnBackSetting(weekly));
            this.save = this.CreateStatusValue("Save", weekly.Save.ToPattern());
            this.ventilationMode = this.CreateStatusValue("VentilationMode", weekly.VentilationMode.ToPattern());
            this.ventilationOnOff = this.CreateStatusValue("VentilationOnOff", weekly.Ventilation.ToPattern());
        }

        public int No { get; set; }

        public int DisplayNo { get; set; }

        public DayOfSchedule DayOfSchedule
        {
            get => this.dayOfSchedule.Value;
            // A differing value is recorded only as a pending edit through SetOperation. The
            // confirmed value stays untouched until Determine, but reading the property returns
            // the edit at once. Every editable property below follows the same pattern.
            set
            {
                if (this.dayOfSchedule.Value != value)
                {
                    this.dayOfSchedule.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public TimeSpan Time
        {
            get => this.time.Value;
            set
            {
                if (this.time.Value != value)
                {
                    this.time.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public PatternRunStop OnOff
        {
            get => this.onOff.Value;
            set
            {
                if (this.onOff.Value != value)
                {
                    this.onOff.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public PatternRunMode Mode
        {
            get => this.mode.Value;
            set
            {
                if (this.mode.Value != value)
                {
                    this.mode.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public Option<int> SetTemperature
        {
            get => this.setTemperature.Value;
            set
            {
                if (this.setTemperature.Value != value)
                {
                    this.setTemperature.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Derived from InhibitValue: no value gives Keep, Inhibit.Enable gives Enable, and any
        /// other inhibit value gives Prohibited. It has no setter, so the InhibitValue setter also
        /// raises its change.
        /// </summary>
        public PatternInhibit Inhibit =>
            this.inhibitValue.Value.Match(
                v => v == Scalable.Inhibit.Enable ? PatternInhibit.Enable : PatternInhibit.Prohibited,
                () => PatternInhibit.Keep);

        public Option<Inhibit> InhibitValue
        {
            get => this.inhibitValue.Value;
            set
            {
                if (this.inhibitValue.Value != value)
                {
                    this.inhibitValue.SetOperation(value);
                    this.RaisePropertyChanged();
                    this.RaisePropertyChanged(nameof(Inhibit));
                }
            }
        }

        /// <summary>
        /// Derived from ReturnBackSetting: no setting gives Keep. Otherwise the setting's Target is
        /// converted through the nullable ReturnBack overload of ToPattern.
        /// </summary>
        public PatternReturnBack ReturnBack =>
            this.returnBackSetting.Value.Match(s => ((ReturnBack?)s.Target).ToPattern(), () => PatternReturnBack.Keep);

        public Option<ReturnBackSetting> ReturnBackSetting
        {
            get => this.returnBackSetting.Value;
            set
            {
                if (this.returnBackSetting.Value != value)
                {
                    this.returnBackSetting.SetOperation(value);
                    this.RaisePropertyChanged();
                    this.RaisePropertyChanged(nameof(ReturnBack));
                }
            }
        }

        public PatternSave Save
        {
            get => this.save.Value;
            set
            {
                if (this.save.Value != value)
                {
                    this.save.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public PatternVentilationMode VentilationMode
        {
            get => this.ventilationMode.Value;
            set
            {
                if (this.ventilationMode.Value != value)
                {
                    this.ventilationMode.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public PatternVentilationRunStop VentilationOnOff
        {
            get => this.ventilationOnOff.Value;
            set
            {
                if (this.ventilationOnOff.Value != value)
                {
                    this.ventilationOnOff.SetOperation(value);
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool IsRegistered
        {
            get => this.isRegistered;
            // Changes only the flag. Day and time already loaded keep whatever conversion the
            // constructor applied.
            set
            {
                if (this.isRegistered != value)
                {
                    this.isRegistered = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// True once any of the ten values has had an edit recorded. Determine and Discard leave
        /// these flags set, because StatusValue clears its flag only in ResetChangeFlag.
        /// </summary>
        public bool IsChanged =>
            this.dayOfSchedule.IsChanged ||
            this.time.IsChanged ||
            this.onOff.IsChanged ||
            this.mode.IsChanged ||
            this.setTemperature.IsChanged ||
            this.inhibitValue.IsChanged ||
            this.returnBackSetting.IsChanged ||
            this.save.IsChanged ||
            this.ventilationMode.IsChanged ||
            this.ventilationOnOff.IsChanged;

        /// <summary>
        /// Commits every pending edit as the confirmed value and clears the edits. The values read
        /// through the properties do not change.
        /// </summary>
        public void Determine()
        {
            this.dayOfSchedule.Determine();
            this.time.Determine();
            this.onOff.Determine();
            this.mode.Determine();
            this.setTemperature.Determine();
            this.inhibitValue.Determine();
            this.returnBackSetting.Determine();
            this.save.Determine();
            this.ventilationMode.Determine();
            this.ventilationOnOff.Determine();
        }

        /// <summary>
        /// Drops every pending edit, so each property reads its confirmed value again. Each
        /// StatusValue raises a change event even if it had no edit.
        /// </summary>
        public void Discard()
        {
            this.dayOfSchedule.ClearOperation();
            this.time.ClearOperation();
            this.onOff.ClearOperation();
            this.mode.ClearOperation();
            this.setTemperature.ClearOperation();
            this.inhibitValue.ClearOperation();
            this.returnBackSetting.ClearOperation();
            this.save.ClearOperation();
            this.ventilationMode.ClearOperation();
            this.ventilationOnOff.ClearOperation();
        }

        public WeeklyMasterScheduleDto AsSendDto()
        {
            // Built from the values as currently read, pending edits included. The UTC day is
            // computed from the local time and the local day together, and it is written alongside
            // the converted time.
            WeeklyMasterScheduleDto dto = new WeeklyMasterScheduleDto()
            {
                DayOfSchedule = (int)this.time.Value.ToUtcDayOfSchedule((int)this.dayOfSchedule.Value),
                No = this.No,
                Time = this.time.Value.ToUtcTimeSpan(),
                OnOff = this.onOff.Value.FromPattern(),
                Mode = this.mode.Value.FromPattern(),
                SetTemperature = this.setTemperature.Value.Match(t => new Nullable<int>(t), () => default(Nullable<int>)),
                Inhibit = this.inhibitValue.Value.Match(v => new Nullable<Inhibit>(v), () => default(Nullable<Inhibit>)),
                Save = this.save.Value.FromPattern(),
                VentilationMode = this.ventilationMode.Value.FromPattern(),
                Ventilation = this.ventilationOnOff.Value.FromPattern()
            };

            // Return-back fields are filled only when a setting exists, and the cool or heat pair
            // only for sides that are present. The remaining fields keep the DTO defaults.
            // Example: a setting with only a cool side sets ReturnBack, ReturnCoolTemp and
            // ReturnCoolTime and leaves both heat fields unset.
            this.returnBackSetting.Value.Match(
                setting =>
                {
                    dto.ReturnBack = setting.Target;
                    setting.Cool.Match(
                        c =>
                        {
                            dto.ReturnCoolTemp = c.Temperature;
                            dto.ReturnCoolTime = c.Time;
                        },
                        () => { });
                    setting.Heat.Match(
                        h =>
                        {
                            dto.ReturnHeatTemp = h.Temperature;
                            dto.ReturnHeatTime = h.Time;
                        },
                        () => { });
                },
                () => { });

            return dto;
        }

        /// <summary>
        /// Relays each change event of the new StatusValue under the same name, then raises
        /// IsChanged. This keeps the aggregate flag current after any edit, commit or discard.
        /// </summary>
        private StatusValue<T> CreateStatusValue<T>(string name, T initialValue = default(T))
        {
            var statusValue = new StatusValue<T>(name, initialValue);

            statusValue.PropertyChanged += (s, e) =>
            {
                this.RaisePropertyChanged(e.PropertyName);
                this.RaisePropertyChanged(nameof(IsChanged));
            };

            return statusValue;
        }

        /// <summary>
        /// With no target the whole setting is None; otherwise only the sides the target names are
        /// kept. A cool or heat temperature is expected to come with its time; a missing time
        /// throws at .Value.
        /// </summary>
        private Option<ReturnBackSetting> CreateReturnBackSetting(WeeklyMasterScheduleDto dto)
        {
            if (!dto.ReturnBack.HasValue)
            {
                return Option.None;
            }

            // HasFlag lets a target naming both sides keep both. A named side is still dropped
            // when its temperature is missing.
            Option<ReturnBackControl> cool = dto.ReturnBack.Value.HasFlag(Scalable.ReturnBack.Cool) && dto.ReturnCoolTemp.HasValue ? Option.Some(new ReturnBackControl(dto.ReturnCoolTemp.Value, dto.ReturnCoolTime.Value)) : Option.None;
            Option<ReturnBackControl> heat = dto.ReturnBack.Value.HasFlag(Scalable.ReturnBack.Heat) && dto.ReturnHeatTemp.HasValue ? Option.Some(new ReturnBackControl(dto.ReturnHeatTemp.Value, dto.ReturnHeatTime.Value)) : Option.None;

            return Option.Some(new ReturnBackSetting(cool, heat));
        }
    }
}
