/*
 * Holds the interface's current selections: indoor unit, user, alarm history, mail address,
 * schedule assignable and schedule pattern. It also holds mode flags and loads selected items from
 * the operation, alarm, schedule and user services. Selections cascade: a new indoor unit
 * deselects the assignable, and that deselects the pattern. Replacing the pattern calls Discard on
 * the old one, so changing indoor unit drops uncommitted pattern edits. SelectAssignable must
 * precede SelectPattern or CreatePattern.
 */
using System;
using System.Threading.Tasks;
using Scalable.Extensions;
using Scalable.Services;

namespace Scalable.Models
{
    public class UserTouch : NotificationObject
    {
        private readonly IOperationService operationService;
        private readonly IAlarmService alarmService;
        private readonly IScheduleService scheduleService;
        private readonly IUserService userService;

        private Option<IIndoorUnit> selectedIndoor;
        private Option<IUserInfo> selectedUserInfo;
        private Option<History> selectedHistory;
        private Option<MailList> selectedMail;
        private Option<IScheduleAssignable> selectedAssignable;
        private Option<ISchedulePattern> selectedPattern;
        private bool isExtended;
        /// <summary>
        /// Starts true, and ReleaseEditState sets it back to true.
        /// </summary>
        private bool indoorsSelectable = true;
        private bool isPatternEdited;
        private bool isUserAdd;
        private bool isAddressAdd;
        private bool isOperationSending;

        public UserTouch(
            IOperationService operationService,
            IAlarmService alarmService,
            IScheduleService scheduleService,
            IUserService userService)
        {
            this.operationService = operationService;
            this.alarmService = alarmService;
            this.scheduleService = scheduleService;
            this.userService = userService;

            this.selectedIndoor = Option.None;
            this.selectedHistory = Option.None;
            this.selectedAssignable = Option.None;
            this.selectedUserInfo = Option.None;
        }

        public Option<IIndoorUnit> SelectedIndoor
        {
            get => this.selectedIndoor;
            internal set
            {
                if (this.selectedIndoor != value)
                {
                    this.selectedIndoor = value;
                    // Deselecting runs before this property's own notification, so listeners
                    // already see the assignable and pattern cleared.
                    this.DeselectAssignable();

                    this.RaisePropertyChanged();
                }
            }
        }

        public Option<IUserInfo> SelectedUserInfo
        {
            get => this.selectedUserInfo;
            private set
            {
                if (this.selectedUserInfo != value)
                {
                    this.selectedUserInfo = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public Option<History> SelectedHistory
        {
            get => this.selectedHistory;
            private set
            {
                if (this.selectedHistory != value)
                {
                    this.selectedHistory = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public Option<MailList> SelectedMail
        {
            get => this.selectedMail;
            private set
            {
                if (this.selectedMail != value)
                {
                    this.selectedMail = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public Option<IScheduleAssignable> SelectedAssignable
        {
            get => this.selectedAssignable;
            private set
            {
                if (this.selectedAssignable != value)
                {
                    this.selectedAssignable = value;
                    // Runs before the notification, so the old pattern is discarded before
                    // listeners hear of the new assignable.
                    this.DeselectPattern();

                    this.RaisePropertyChanged();
                }
            }
        }

        public Option<ISchedulePattern> SelectedPattern
        {
            get => this.selectedPattern;
            private set
            {
                if (this.selectedPattern != value)
                {
                    // The outgoing pattern's pending edits are dropped before the new one is
                    // stored. To keep its edits, a pattern must be committed with Determine before
                    // another selection replaces it.
                    this.selectedPattern.Match(
                        pattern => pattern.Discard(),
                        () => { });

                    this.selectedPattern = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool IsExtended
        {
            get => this.isExtended;
            set
            {
                if (this.isExtended != value)
                {
                    this.isExtended = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool IndoorsSelectable
        {
            get => this.indoorsSelectable;
            set
            {
                if (this.indoorsSelectable != value)
                {
                    this.indoorsSelectable = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool IsPatternEdited
        {
            get => this.isPatternEdited;
            set
            {
                if (this.isPatternEdited != value)
                {
                    this.isPatternEdited = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public async Task SetSelectedIndoor(int id)
        {
            // Storing the result through the setter also clears the assignable and pattern.
            this.SelectedIndoor = await this.operationService.GetIndoor(id);
        }

        public void DeselectIndoor()
        {
            this.SelectedIndoor = Option.None;
        }

        public async Task SetSelectedUserInfo(Guid id)
        {
            // IsUserAdd is cleared before the user loads. UserInfoContainer.SaveUserInfo reads it
            // to choose an update rather than a create.
            this.IsUserAdd = false;
            this.SelectedUserInfo = await this.userService.GetUserInfo(id);
        }

        public async Task AddUserInfo()
        {
            this.IsUserAdd = true;
            // The service supplies the new entry, and saving it later goes through CreateUser
            // because IsUserAdd is true.
            this.SelectedUserInfo = await this.userService.AddUserInfo();
        }

        public void AddInitialUserInfo()
        {
            this.IsUserAdd = true;
            // Built locally with a fresh Guid and administrator level, without calling the user
            // service. SaveInitialUserInfo later fills in the name and password.
            this.SelectedUserInfo = Option.Some(new UserInfo() { Id = Guid.NewGuid(), Level = AccessLevel.Administrators } as IUserInfo);
        }

        public void DeselectUserInfo()
        {
            this.SelectedUserInfo = Option.None;
        }

        public bool IsUserAdd
        {
            get => this.isUserAdd;
            set
            {
                if (this.isUserAdd != value)
                {
                    this.isUserAdd = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public async Task SetSelectHistory(int no)
        {
            this.SelectedHistory = await this.alarmService.GetHistory(no);
        }

        public async Task SetSelectedAddress(int id)
        {
            // IsAddressAdd follows the same add-or-edit pattern as users, for mail addresses.
            this.IsAddressAdd = false;
            this.SelectedMail = await this.alarmService.GetAddress(id);
        }

        public async Task AddAddress()
        {
            this.IsAddressAdd = true;
            this.SelectedMail = await this.alarmService.AddAddress();
        }

        public bool IsAddressAdd
        {
            get => this.isAddressAdd;
            set
            {
                if (this.isAddressAdd != value)
                {
                    this.isAddressAdd = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool IsOperationSending
        {
            get => this.isOperationSending;
            set
            {
                if (this.isOperationSending != value)
                {
                    this.isOperationSending = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public async Task SelectAssignable(int id)
        {
            this.SelectedAssignable = await this.scheduleService.GetScheduleAssignable(id);
        }

        public void DeselectAssignable()
        {
            this.SelectedAssignable = Option.None;
        }

        public void ReleaseEditState()
        {
            // Re-enables indoor selection and deselects the assignable, which also discards
            // uncommitted pattern edits.
            this.IndoorsSelectable = true;
            this.DeselectAssignable();
        }

        public void SelectPattern(DayOfSchedule dayOfSchedule, TimeSpan time)
        {
            // With no assignable selected, the pattern becomes None. Otherwise the assignable's
            // master schedule looks up the pattern for that day and time.
            this.SelectedPattern = this.selectedAssignable.Match(
                assignable => assignable.Master.GetPattern(dayOfSchedule, time),
                () => Option.None);
        }

        public void CreatePattern(DayOfSchedule dayOfSchedule, TimeSpan time)
        {
            // Same as SelectPattern, but the master schedule creates the pattern for that day and
            // time.
            this.SelectedPattern = this.selectedAssignable.Match(
                assignable => assignable.Master.CreatePattern(dayOfSchedule, time),
                () => Option.None);
        }

        public void DeselectPattern()
        {
            this.SelectedPattern = Option.None;
        }

        public void ToggleLocking()
        {
            // Flips the lock state directly on the selected indoor unit's status, and does nothing
            // when no indoor unit is selected.
            this.selectedIndoor.Match(
                indoor => indoor.Status.IsLocking = !indoor.Status.IsLocking,
                () => { });
        }
    }
}
