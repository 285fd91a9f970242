/*
 * Declares asynchronous loading and saving of the outdoor ModeSetting.
 */
using System.Threading.Tasks;
using Scalable.Models;

namespace Scalable.Services
{
    public interface IOutdoorOptionService
    {
        Task<ModeSetting> LoadModeSetting();

        Task SaveModeSetting(ModeSetting modeSetting);
    }
}
