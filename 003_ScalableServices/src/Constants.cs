/*
 * Byte sizes of a discovery reply: a 5-byte header plus two 14-byte interface blocks make 33
 * bytes, optionally followed by a 16-byte model name.
 */
namespace Scalable.Services
{
    public static class Constants
    {
        public const int HeaderLength = 5;
        public const int PhysicalAddressLength = 6;
        public const int IPAddressLength = 4;
        public const int NetmaskAddressLength = 4;
        public const int ModelNameLength = 16;
        public static readonly int AddressLength = 14;
        public static readonly int WholeLength = 33;
    }
}
