/*
 * Loads and saves user settings synchronously as a UserSettingDto.
 */
using Scalable.Dtos;

namespace Scalable.Services
{
    public interface IPersistenceService
    {
        UserSettingDto Load();

        void Save(UserSettingDto userSetting);
    }
}
