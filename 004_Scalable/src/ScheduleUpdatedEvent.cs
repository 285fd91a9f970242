/*
 * Prism event that delivers a MasterSchedule to its subscribers.
 */
using Prism.Events;

using Scalable.Models;

namespace Scalable
{
    public class ScheduleUpdatedEvent : PubSubEvent<MasterSchedule>
    {
    }
}
