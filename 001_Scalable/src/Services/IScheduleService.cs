/*
 * Declares schedule operations: loading assignables for a unit with a noneName, fetching,
 * creating, deleting and assigning schedules, changing whether an assignment is enabled, updating
 * a master schedule, and clearing the cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Scalable.Models;

namespace Scalable.Services
{
    public interface IScheduleService
    {
        Task<IEnumerable<IScheduleAssignable>> LoadScheduleAssgins(int unitId, string noneName);

        Task<Option<IScheduleAssignable>> GetScheduleAssignable(int scheduleId);

        Task DeleteSchedule(int id);

        /// <summary>
        /// excludeId defaults to 0 and names a schedule to leave out of the name check.
        /// </summary>
        bool CanSaveName(string name, int excludeId = 0);

        Task<IScheduleAssignable> CreateSchedule(string name, int unitId);

        Task AssignSchedule(int unitId, int scheduleId);
        Task UpdateAssignEnabled(int unitId, int scheduleId, bool enabled);

        Task UpdateMasterSchedule(IMasterSchedule masterSchedule);

        void ClearScheduleCache();
    }
}
