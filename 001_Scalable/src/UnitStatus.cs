/*
 * Unit states numbered from 1, so the default value 0 matches none.
 */
namespace Scalable
{
    public enum UnitStatus
    {
        NotConnected = 1,
        Setting = 2,
        Controllable = 3,
    }
}
