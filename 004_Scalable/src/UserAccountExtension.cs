/*
 * Permission checks on a UserAccount that decide which editing actions the UI offers. Schedule
 * editing, alarm changes, clock editing, software updates and reboots all require an administrator
 * on the intranet. User, password and setting edits require only an administrator on any network.
 * Delete actions add an Android-only check and adding schedules adds a phone-only check, so an
 * administrator on the cloud may edit users but not schedules.
 */
using Xamarin.Forms;

namespace Scalable
{
    public static class UserAccountExtension
    {
        /// <summary>
        /// Deletion needs the Android runtime on top of the schedule-edit rule, so an intranet
        /// administrator on iOS gets false.
        /// </summary>
        public static bool AllowDeleteSchedule(this UserAccount account) => Device.RuntimePlatform.Equals("Android") && AllowEditSchedule(account);
        /// <summary>
        /// Adding schedules needs the phone idiom, so tablets get false even for an intranet
        /// administrator.
        /// </summary>
        public static bool AllowAddSchedule(this UserAccount account) => Device.Idiom.Equals(TargetIdiom.Phone) && AllowEditSchedule(account);

        /// <summary>
        /// Non-administrators always get false; administrators get true only on the intranet.
        /// </summary>
        public static bool AllowEditSchedule(this UserAccount account)
        {
            if (account.IsAdministrator)
                return account.NetworkArea.Equals(NetworkArea.Intranet);
            return false;
        }

        public static bool AllowDeleteUser(this UserAccount account) => Device.RuntimePlatform.Equals("Android") && AllowEditUser(account);
        /// <summary>
        /// Unlike schedule editing, the network area plays no part here.
        /// </summary>
        public static bool AllowEditUser(this UserAccount account) => account.IsAdministrator;
        public static bool AllowEditPassword(this UserAccount account) => account.IsAdministrator;
        public static bool AllowEditSetting(this UserAccount account) => account.IsAdministrator;

        public static bool AllowChangeAlarm(this UserAccount account)
        {
            if (account.IsAdministrator)
                return account.NetworkArea.Equals(NetworkArea.Intranet);
            return false;
        }

        /// <summary>
        /// Deleting mail addresses follows the alarm rule and is limited to Android.
        /// </summary>
        public static bool AllowDeleteAddress(this UserAccount account) => Device.RuntimePlatform.Equals("Android") && AllowChangeAlarm(account);

        public static bool AllowEditClock(this UserAccount account)
        {
            if (account.IsAdministrator)
                return account.NetworkArea.Equals(NetworkArea.Intranet);
            return false;
        }

        public static bool AllowSoftwareUpdate(this UserAccount account)
        {
            if (account.IsAdministrator)
                return account.NetworkArea.Equals(NetworkArea.Intranet);
            return false;
        }

        public static bool AllowReboot(this UserAccount account)
        {
            if (account.IsAdministrator)
                return account.NetworkArea.Equals(NetworkArea.Intranet);
            return false;
        }
    }
}
