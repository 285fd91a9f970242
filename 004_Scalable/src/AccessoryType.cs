/*
 * Lists accessory kinds; None is zero, so a default value means none.
 */
namespace Scalable
{
    public enum AccessoryType
    {
        None = 0,
        DisclosureIndicator,
        DetailDisclosureButton,
        Checkmark,
        DetailButton
    }
}
