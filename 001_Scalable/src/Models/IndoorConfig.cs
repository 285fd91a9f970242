/*
 * Keeps an indoor unit's settings as device state plus pending user edits and decides which edits
 * are sent and when device updates may replace them. Each setter records an edit through its
 * StatusValue and calls BeginAcception, which sets IsAccepting. Update writes every non-null DTO
 * field as current state and drops pending edits unless a session is open or force is set.
 * EndAcception closes the session and clears edits at once or after a delay. AsSendDto packs only
 * changed values, and ResetChangeFlag resets the flags that AsSendDto reads.
 */
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using Scalable.Dtos;

namespace Scalable.Models
{
    /// <summary>
    /// 室内機の設定を扱うクラス
    /// </summary>
    public class IndoorConfig : IndoorData, IIndoorConfig, INotifyPropertyChanged
    {
        /// <summary>
        /// Lock shared by Update, BeginAcception, EndAcception and the delayed-clear callback,
        /// which can run on a timer thread. It makes checking IsAccepting and clearing pending
        /// edits happen as one step.
        /// </summary>
        private readonly object syncObject;

        /// <summary>
        /// Subscription for the delayed clear started by EndAcception. BeginAcception disposes it
        /// to cancel that clear.
        /// </summary>
        private IDisposable keepTimer;
        /// <summary>
        /// One StatusValue per setting, each forwarding its change notifications through this
        /// object.
        /// </summary>
        private StatusValue<bool> ecoTemperatureShift;
        private StatusValue<Save> save;
        private StatusValue<VentilationMode?> ventilationMode;
        private StatusValue<bool?> ventilation;
        private StatusValue<bool> softCool;
        private StatusValue<int> coolMinTemperature;
        private StatusValue<int> coolMaxTemperature;
        private StatusValue<int> heatMinTemperature;
        private StatusValue<int> heatMaxTemperature;
        private StatusValue<int> dryMinTemperature;
        private StatusValue<int> dryMaxTemperature;
        private StatusValue<int> autoMinTemperature;
        private StatusValue<int> autoMaxTemperature;
        /// <summary>
        /// Stored as an int and exposed as the AddFunc flags enum by cast. It has no setter, so
        /// only Update changes it.
        /// </summary>
        private StatusValue<int> addFunc;
        private StatusValue<bool> multiTenant;

        /// <summary>
        /// True from a setter's change until EndAcception. While it is true, Update without force
        /// keeps pending edits.
        /// </summary>
        private bool isAccepting;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IndoorConfig()
        {
            syncObject = new object();
            // nameof ties each StatusValue's name to its public property, so renaming a property
            // keeps the two in step.
            this.ecoTemperatureShift = this.CreateStatusValue<bool>(nameof(this.EcoTemperatureShift));
            // Save starts as Save.None. Every other setting starts at its type's default, such as
            // false, 0 or null.
            this.save = this.CreateStatusValue<Save>(nameof(this.Save), Save.None);
            this.ventilationMode = this.CreateStatusValue<VentilationMode?>(nameof(this.VentilationMode));
            this.ventilation = this.CreateStatusValue<bool?>(nameof(this.Ventilation));
            this.softCool = this.CreateStatusValue<bool>(nameof(this.SoftCool));
            this.coolMinTemperature = this.CreateStatusValue<int>(nameof(this.CoolMinTemperature));
            this.coolMaxTemperature = this.CreateStatusValue<int>(nameof(this.CoolMaxTemperature));
            this.heatMinTemperature = this.CreateStatusValue<int>(nameof(this.HeatMinTemperature));
            this.heatMaxTemperature = this.CreateStatusValue<int>(nameof(this.HeatMaxTemperature));
            this.dryMinTemperature = this.CreateStatusValue<int>(nameof(this.DryMinTemperature));
            this.dryMaxTemperature = this.CreateStatusValue<int>(nameof(this.DryMaxTemperature));
            this.autoMinTemperature = this.CreateStatusValue<int>(nameof(this.AutoMinTemperature));
            this.autoMaxTemperature = this.CreateStatusValue<int>(nameof(this.AutoMaxTemperature));
            this.addFunc = this.CreateStatusValue<int>(nameof(this.AddFunc));
            this.multiTenant = this.CreateStatusValue<bool>(nameof(this.MultiTenant));
        }

        /// <summary>
        /// エコ温度シフトの有効無効
        /// </summary>
        public bool EcoTemperatureShift
        {
            get { return this.ecoTemperatureShift.Value; }
            set
            {
                // Same pattern in every setter: an assignment equal to the current Value is
                // ignored, so it neither records an edit nor opens an edit session.
                if (this.ecoTemperatureShift.Value != value)
                {
                    // The edit is recorded outside the lock, and only then does BeginAcception
                    // take it.
                    this.ecoTemperatureShift.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// 運転状態
        /// </summary>
        public Save Save
        {
            get { return this.save.Value; }
            set
            {
                if (this.save.Value != value)
                {
                    this.save.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// 換気モード
        /// </summary>
        public VentilationMode? VentilationMode
        {
            get { return this.ventilationMode.Value; }
            set
            {
                // Lifted nullable comparison: changing from a mode to null, or from null to a
                // mode, counts as a change.
                if (this.ventilationMode.Value != value)
                {
                    this.ventilationMode.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// 換気状態
        /// </summary>
        public bool? Ventilation
        {
            get { return this.ventilation.Value; }
            set
            {
                if (this.ventilation.Value != value)
                {
                    this.ventilation.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// ソフトCOOL
        /// </summary>
        public bool SoftCool
        {
            get { return this.softCool.Value; }
            set
            {
                if (this.softCool.Value != value)
                {
                    this.softCool.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// COOL下限設定温度
        /// </summary>
        public int CoolMinTemperature
        {
            get { return this.coolMinTemperature.Value; }
            set
            {
                if (this.coolMinTemperature.Value != value)
                {
                    // AsSendDto sends both Cool limits when either has changed, so setting only
                    // this one also resends the maximum; the same holds for the Heat, Dry and Auto
                    // pairs.
                    this.coolMinTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// COOL上限設定温度
        /// </summary>
        public int CoolMaxTemperature
        {
            get { return this.coolMaxTemperature.Value; }
            set
            {
                if (this.coolMaxTemperature.Value != value)
                {
                    this.coolMaxTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// HEAT下限設定温度
        /// </summary>
        public int HeatMinTemperature
        {
            get { return this.heatMinTemperature.Value; }
            set
            {
                if (this.heatMinTemperature.Value != value)
                {
                    this.heatMinTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// HEAT上限設定温度
        /// </summary>
        public int HeatMaxTemperature
        {
            get { return this.heatMaxTemperature.Value; }
            set
            {
                if (this.heatMaxTemperature.Value != value)
                {
                    this.heatMaxTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// DRY下限設定温度
        /// </summary>
        public int DryMinTemperature
        {
            get { return this.dryMinTemperature.Value; }
            set
            {
                if (this.dryMinTemperature.Value != value)
                {
                    this.dryMinTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// DRY上限設定温度
        /// </summary>
        public int DryMaxTemperature
        {
            get { return this.dryMaxTemperature.Value; }
            set
            {
                if (this.dryMaxTemperature.Value != value)
                {
                    this.dryMaxTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// AUTO下限設定温度
        /// </summary>
        public int AutoMinTemperature
        {
            get { return this.autoMinTemperature.Value; }
            set
            {
                if (this.autoMinTemperature.Value != value)
                {
                    this.autoMinTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// AUTO上限設定温度
        /// </summary>
        public int AutoMaxTemperature
        {
            get { return this.autoMaxTemperature.Value; }
            set
            {
                if (this.autoMaxTemperature.Value != value)
                {
                    this.autoMaxTemperature.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// 付加機能
        /// </summary>
        public AddFunc AddFunc => (AddFunc)this.addFunc.Value;

        /// <summary>
        /// マルチテナント機能
        /// </summary>
        public bool MultiTenant
        {
            get { return this.multiTenant.Value; }
            set
            {
                if (this.multiTenant.Value != value)
                {
                    this.multiTenant.SetOperation(value);
                    this.BeginAcception();
                }
            }
        }

        /// <summary>
        /// ２設定温度TypeA対応室内機
        /// </summary>
        public bool DualSetPoint => this.AddFunc.HasFlag(Scalable.AddFunc.Dual);

        /// <summary>
        /// 運転操作受付中か取得します
        /// 外部からのデータ更新にて、操作中の設定が上書きされるのを防ぐ
        /// </summary>
        public bool IsAccepting
        {
            get { return this.isAccepting; }
            private set
            {
                // Notification fires only when the value flips, so repeated BeginAcception calls
                // within one session notify once.
                if (this.isAccepting != value)
                {
                    this.isAccepting = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 状態を更新する
        /// </summary>
        /// <param name="status">状最新態</param>
        /// <param name="force">運転操作中でも強制更新するならtrue</param>
        public void Update(AcUnitDto status, bool force)
        {
            // The whole update runs under the lock, so the delayed clear or a BeginAcception
            // cannot slip in between writing current values and deciding whether to clear.
            lock (this.syncObject)
            {
                // Each field is applied only when the DTO carries it. A null field leaves that
                // setting's current state as it was, so a partial status updates only what it
                // contains.
                if (status.EcoTemperatureShift.HasValue)
                {
                    this.ecoTemperatureShift.SetCurrent(status.EcoTemperatureShift.Value);
                }
                if (status.Save.HasValue)
                {
                    this.save.SetCurrent(status.Save.Value);
                }
                if (status.VentilationMode.HasValue)
                {
                    this.ventilationMode.SetCurrent(status.VentilationMode.Value);
                }
                if (status.Ventilation.HasValue)
                {
                    this.ventilation.SetCurrent(status.Ventilation.Value);
                }
                if (status.SoftCool.HasValue)
                {
                    this.softCool.SetCurrent(status.SoftCool.Value);
                }

                if (status.CoolMinValue.HasValue)
                {
                    this.coolMinTemperature.SetCurrent(status.CoolMinValue.Value);
                }
                if (status.CoolMaxValue.HasValue)
                {
                    this.coolMaxTemperature.SetCurrent(status.CoolMaxValue.Value);
                }
                if (status.HeatMinValue.HasValue)
                {
                    this.heatMinTemperature.SetCurrent(status.HeatMinValue.Value);
                }
                if (status.HeatMaxValue.HasValue)
                {
                    this.heatMaxTemperature.SetCurrent(status.HeatMaxValue.Value);
                }
                if (status.DryMinValue.HasValue)
                {
                    this.dryMinTemperature.SetCurrent(status.DryMinValue.Value);
                }
                if (status.DryMaxValue.HasValue)
                {
                    this.dryMaxTemperature.SetCurrent(status.DryMaxValue.Value);
                }
                if (status.AutoMinValue.HasValue)
                {
                    this.autoMinTemperature.SetCurrent(status.AutoMinValue.Value);
                }
                if (status.AutoMaxValue.HasValue)
                {
                    this.autoMaxTemperature.SetCurrent(status.AutoMaxValue.Value);
                }
                if (status.AddFunc.HasValue)
                {
                    // AddFunc arrives as an int and is stored raw; DualSetPoint reads the Dual
                    // flag from it.
                    this.addFunc.SetCurrent(status.AddFunc.Value);
                }
                if (status.MultiTenant.HasValue)
                {
                    this.multiTenant.SetCurrent(status.MultiTenant.Value);
                }

                // Once no edit is in progress, or when force is true, the device state replaces
                // pending edits.
                if (force || !this.IsAccepting)
                {
                    // The current values above are written even when this clear is skipped; only
                    // the pending edits survive.
                    this.ClearOperation();
                }
            }
        }

        /// <summary>
        /// 操作中情報を消去する
        /// </summary>
        private void ClearOperation()
        {
            // AddFunc is not in this list, so its pending operation is never cleared here.
            this.ecoTemperatureShift.ClearOperation();
            this.save.ClearOperation();
            this.ventilationMode.ClearOperation();
            this.ventilation.ClearOperation();
            this.softCool.ClearOperation();
            this.coolMinTemperature.ClearOperation();
            this.coolMaxTemperature.ClearOperation();
            this.heatMinTemperature.ClearOperation();
            this.heatMaxTemperature.ClearOperation();
            this.dryMinTemperature.ClearOperation();
            this.dryMaxTemperature.ClearOperation();
            this.autoMinTemperature.ClearOperation();
            this.autoMaxTemperature.ClearOperation();
            this.multiTenant.ClearOperation();
        }

        /// <summary>
        /// Disposing keepTimer first cancels a delayed clear left by an earlier EndAcception.
        /// Without this, that timer could wipe edits made in a new session once IsAccepting drops
        /// again.
        /// </summary>
        private void BeginAcception()
        {
            lock (this.syncObject)
            {
                this.keepTimer?.Dispose();
                this.IsAccepting = true;
            }
        }

        /// <summary>
        /// Ends the edit session. With keepTime zero, which is the default, pending edits are
        /// cleared at once. Otherwise they stay until the timer fires. Example:
        /// EndAcception(TimeSpan.FromSeconds(3)) clears after three seconds unless a setter called
        /// BeginAcception in between.
        /// </summary>
        public void EndAcception(TimeSpan keepTime = default(TimeSpan))
        {
            lock (this.syncObject)
            {
                this.IsAccepting = false;
                // Only an exact zero clears immediately; any other value, including a negative
                // one, goes through Observable.Timer.
                if (keepTime.Ticks == 0)
                {
                    this.ClearOperation();
                }
                else
                {
                    // The timer callback takes the lock and skips the clear if a new edit has begun.
                    this.keepTimer = Observable.Timer(keepTime).Subscribe(_ =>
                    {
                        lock (this.syncObject)
                        {
                            if (!this.IsAccepting)
                            {
                                this.ClearOperation();
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Each single setting is included only when its StatusValue reports IsChanged, and is null
        /// otherwise. Temperature limits travel in min/max pairs, with both values sent when either
        /// changed. Example: only CoolMaxTemperature changed to 30 while CoolMinTemperature is 18
        /// gives CoolMinValue 18 and CoolMaxValue 30, with the Heat, Dry and Auto pairs null.
        /// </summary>
        public AcUnitDto AsSendDto()
        {
            return new AcUnitDto
            {
                EcoTemperatureShift = this.ecoTemperatureShift.IsChanged ? this.ecoTemperatureShift.Value : (bool?)null,
                Save = this.save.IsChanged ? this.save.Value : (Save?)null,
                VentilationMode = this.ventilationMode.IsChanged ? this.ventilationMode.Value : (VentilationMode?)null,
                Ventilation = this.ventilation.IsChanged ? this.ventilation.Value : (bool?)null,
                SoftCool = this.softCool.IsChanged ? this.softCool.Value : (bool?)null,
                CoolMinValue = this.coolMinTemperature.IsChanged || this.coolMaxTemperature.IsChanged ? this.coolMinTemperature.Value : (int?)null,
                CoolMaxValue = this.coolMinTemperature.IsChanged || this.coolMaxTemperature.IsChanged ? this.coolMaxTemperature.Value : (int?)null,
                HeatMinValue = this.heatMinTemperature.IsChanged || this.heatMaxTemperature.IsChanged ? this.heatMinTemperature.Value : (int?)null,
                HeatMaxValue = this.heatMinTemperature.IsChanged || this.heatMaxTemperature.IsChanged ? this.heatMaxTemperature.Value : (int?)null,
                DryMinValue = this.dryMinTemperature.IsChanged || this.dryMaxTemperature.IsChanged ? this.dryMinTemperature.Value : (int?)null,
                DryMaxValue = this.dryMinTemperature.IsChanged || this.dryMaxTemperature.IsChanged ? this.dryMaxTemperature.Value : (int?)null,
                AutoMinValue = this.autoMinTemperature.IsChanged || this.autoMaxTemperature.IsChanged ? this.autoMinTemperature.Value : (int?)null,
                AutoMaxValue = this.autoMinTemperature.IsChanged || this.autoMaxTemperature.IsChanged ? this.autoMaxTemperature.Value : (int?)null,
            };
        }

        /// <summary>
        /// Resets the change flags of the same 13 settings that AsSendDto tests.
        /// </summary>
        public void ResetChangeFlag()
        {
            this.ecoTemperatureShift.ResetChangeFlag();
            this.save.ResetChangeFlag();
            this.ventilationMode.ResetChangeFlag();
            this.ventilation.ResetChangeFlag();
            this.softCool.ResetChangeFlag();
            this.coolMinTemperature.ResetChangeFlag();
            this.coolMaxTemperature.ResetChangeFlag();
            this.heatMinTemperature.ResetChangeFlag();
            this.heatMaxTemperature.ResetChangeFlag();
            this.dryMinTemperature.ResetChangeFlag();
            this.dryMaxTemperature.ResetChangeFlag();
            this.autoMinTemperature.ResetChangeFlag();
            this.autoMaxTemperature.ResetChangeFlag();
        }
    }
}
