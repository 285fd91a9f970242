/*
 * Declares an indoor unit: its id, area, name and type, its status and config models, an Update
 * from a unit DTO, and tasks that refresh it and send operation, on/off, config and filter, alarm
 * and forced thermo-off resets.
 */
using System.Threading.Tasks;
using Scalable.Dtos;

namespace Scalable.Models
{
    public interface IIndoorUnit
    {
        int Id { get; }

        string Area { get; }
        string Name { get; }

        UnitType UnitType { get; }

        IIndoorStatus Status { get; }

        IIndoorConfig Config { get; }

        void Update(AcUnitDto acUnit, bool force);

        Task Refresh();

        Task SendOperation();

        Task SendOnOff();
        void ResetOnOff();

        Task SendConfig();
        Task SendFilterSignReset();
        Task SendAlarmReset();
        Task SendForcedThermoOffReset();

        void Discard(bool includeStatus = true);
    }
}
