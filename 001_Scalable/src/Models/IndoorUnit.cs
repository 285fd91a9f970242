/*
 * Wraps one unit's map entry and exposes its id, area, name and type, plus a status object and a
 * config object whose property-change events are re-raised as the unit's own. Update pushes an
 * incoming unit DTO into both objects. Each Send method builds a DTO from the status or config,
 * stamps it with the unit's Id and passes it to the operation service. Before a send, EndAcception
 * is called with a 60-second span; before a refresh or discard it is called with a zero span.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Reactive.Bindings;
using Scalable.Dtos;
using Scalable.Services;

namespace Scalable.Models
{
    public class IndoorUnit : NotificationObject, IIndoorUnit
    {
        private readonly AcMapDto acMap;
        private readonly IOperationService operationService;

        private readonly IndoorStatus status;
        private readonly IndoorConfig config;

        /// <summary>
        /// Span passed to EndAcception before a status or config send; Refresh and Discard pass a
        /// zero span instead.
        /// </summary>
        private readonly TimeSpan DeemedTimes = TimeSpan.FromSeconds(60);

        public IndoorUnit(AcMapDto acMap, IOperationService operationService)
        {
            this.acMap = acMap;
            this.operationService = operationService;

            status = new IndoorStatus();
            // Listeners on the unit receive the status's and config's property names unchanged, so
            // a name used by both objects cannot be told apart by the listener.
            status.PropertyChanged += (s, e) => RaisePropertyChanged(e.PropertyName);

            config = new IndoorConfig();
            config.PropertyChanged += (s, e) => RaisePropertyChanged(e.PropertyName);
        }

        public int Id => acMap.Id;
        public string Area
        {
            get
            {
                // Area comes from the first zone whose Level is 3; with no such zone it is the
                // empty string, never null.
                var zone = acMap.Zone.FirstOrDefault(z => z.Level == 3);
                return zone == null ? "" : zone.Name;
            }
        }
        public string Name => acMap.Name;
        public UnitType UnitType => acMap.UnitType;

        public IIndoorStatus Status => status;
        public IIndoorConfig Config => config;

        public void Update(AcUnitDto acUnit, bool force)
        {
            // The unit type is passed so the status update can depend on it; the config update
            // does not receive it.
            status.Update(acUnit, force, UnitType);
            config.Update(acUnit, force);
        }

        public async Task Refresh()
        {
            // Both objects are closed with a zero span before the service is asked to refresh this
            // unit.
            status.EndAcception(default(TimeSpan));
            config.EndAcception(default(TimeSpan));

            await operationService.Refresh(this);
        }

        public async Task SendOperation()
        {
            status.EndAcception(DeemedTimes);
            var dto = status.AsSendDto();
            dto.Id = Id;
            // The change flag is cleared before the send is awaited, not after it completes.
            status.ResetChangeFlag();
            await operationService.SendOperation(dto);
        }

        public async Task SendOnOff()
        {
            // The DTO carries only OnOff and the Id, taken from the status's current IsDrive
            // value.
            var dto = new AcUnitDto
            {
                OnOff = status.IsDrive ? RunStop.On : RunStop.Off
            };
            dto.Id = Id;
            status.ResetOnOffFlag();
            await operationService.SendOperation(dto);
        }

        public void ResetOnOff()
        {
            // Clears the pending on/off operation and its flag without sending anything.
            status.ClearOnOffOperation();
            status.ResetOnOffFlag();
        }


        public async Task SendConfig()
        {
            config.EndAcception(DeemedTimes);
            var dto = config.AsSendDto();
            dto.Id = Id;
            // Status-side values are merged into the outgoing config DTO before it is sent.
            status.ApplyConfig(dto, status.AsSendDtoForConfig());
            await operationService.SendOperation(dto);

            // Unlike SendOperation, the config change flag is cleared only after the send
            // completes, so it stays set if the await throws.
            config.ResetChangeFlag();
        }

        public async Task SendFilterSignReset()
        {
            var dto = status.AsSendFilterResetDto();
            dto.Id = Id;
            await operationService.SendOperation(dto);
        }

        public async Task SendAlarmReset()
        {
            var dto = status.AsSendAlarmResetDto();
            dto.Id = Id;
            await operationService.SendOperation(dto);
        }

        public async Task SendForcedThermoOffReset()
        {
            var dto = status.AsSendForcedThermoOffResetDto();
            dto.Id = Id;
            await operationService.SendOperation(dto);
        }

        /// <summary>
        /// With includeStatus false, only the config is closed and its change flag cleared; the
        /// status keeps its pending changes.
        /// </summary>
        public void Discard(bool includeStatus = true)
        {
            if (includeStatus)
            {
                status.EndAcception(default(TimeSpan));
                status.ResetChangeFlag();
            }
            config.EndAcception(default(TimeSpan));
            config.ResetChangeFlag();
        }
    }
}
