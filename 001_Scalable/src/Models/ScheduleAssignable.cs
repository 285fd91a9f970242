/*
 * Links one unit to one master schedule, with assigned and enabled flags that reach the server
 * after a delay. Changes to IsAssigned and IsEnabled are throttled by 500 ms and then sent through
 * the schedule service. IsSent suppresses the next such send. The master's Name changes are
 * re-raised as this object's Name.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings.Extensions;
using Scalable.Dtos;
using Scalable.Services;

namespace Scalable.Models
{
    public class ScheduleAssignable : NotificationObject, IScheduleAssignable, IDisposable
    {
        private readonly IMasterSchedule master;
        private bool disposed;
        private readonly CompositeDisposable compositeDisposable;

        public ScheduleAssignable(int unitId, bool isAssigned, IMasterSchedule master, IScheduleService scheduleService)
        {
            this.master = master;

            UnitId = unitId;
            this.isAssigned = isAssigned;

            compositeDisposable = new CompositeDisposable();
            // Fires only on later changes, not on the current value. Rapid toggles collapse into
            // the last value, and only a settled true is sent as an assignment.
            this.ObserveProperty(x => x.IsAssigned, false)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Where(x => x)
                .Subscribe(_ =>
                {
                    // IsSent suppresses a single send and is then cleared, and it is shared by
                    // both streams, so whichever stream fires first consumes it.
                    if (!IsSent)
                    {
                        scheduleService.AssignSchedule(UnitId, ScheduleId);
                    }
                    else
                    {
                        IsSent = false;
                    }
                })
                .AddTo(compositeDisposable);
            this.ObserveProperty(x => x.IsEnabled, false)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(enabled =>
                {
                    if (!IsSent)
                    {
                        scheduleService.UpdateAssignEnabled(UnitId, ScheduleId, enabled);
                    }
                    else
                    {
                        IsSent = false;
                    }
                })
                .AddTo(compositeDisposable);

            // Bindings on Name update when the master is renamed.
            master.ObserveProperty(x => x.Name)
                .Subscribe(_ =>
                {
                    RaisePropertyChanged(nameof(Name));
                })
                .AddTo(compositeDisposable);
        }

        /// <summary>
        /// From the unit's assignment: assigned when it names this master, enabled when it is
        /// assigned and its enable flag is set. Fields are set directly, so nothing is sent.
        /// </summary>
        public ScheduleAssignable(ScheduleAssignDto assign, IMasterSchedule master, IScheduleService scheduleService)
            : this(assign.Id, assign.MasterScheduleId == master.Id, master, scheduleService)
        {
            this.isEnabled = this.isAssigned && assign.MasterScheduleEnable == true;
        }

        public int UnitId { get; }

        public int ScheduleId => master.Id;

        public string Name => master.Name;

        private bool isAssigned;

        public bool IsAssigned
        {
            get { return isAssigned; }
            set
            {
                if (isAssigned != value)
                {
                    isAssigned = value;
                    RaisePropertyChanged(nameof(IsAssigned));
                }
            }
        }

        private bool isEnabled;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        private bool isSent;

        public bool IsSent
        {
            get { return isSent; }
            set
            {
                if (isSent != value)
                {
                    isSent = value;
                    RaisePropertyChanged(nameof(IsSent));
                }
            }
        }

        /// <summary>
        /// A master with Id 0 is treated as not editable.
        /// </summary>
        public bool MasterIsEditable => master.Id != 0;

        public IMasterSchedule Master => master;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The subscriptions are disposed once; later calls do nothing, and disposed is set only on
        /// the disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (compositeDisposable != null)
                    {
                        compositeDisposable.Dispose();
                    }
                    disposed = true;
                }
            }
        }
    }
}
