/*
 * Declares start and stop, lookup and loading of indoor units, refreshing one unit, and sending an
 * operation DTO.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Models;

namespace Scalable.Services
{
    public interface IOperationService
    {
        Task Start();
        Task Stop();

        Task<Option<IIndoorUnit>> GetIndoor(int id);
        Task<IEnumerable<IIndoorUnit>> LoadIndoors();

        Task Refresh(IIndoorUnit indoor);

        Task SendOperation(AcUnitDto dto);
    }
}
