/*
 * Realm-stored account row holding the last login: network area and login status as enum integers,
 * address, machine id, username and the encrypted password.
 */
namespace Scalable.Services
{
    using Realms;
    using Scalable.Models;

    [Preserve(AllMembers = true)]
    public partial class RealmAccount : RealmObject
    {
        [Preserve]
        public int NetworkArea { get; set; }

        [Preserve]
        public string Address { get; set; }

        [Preserve]
        public string MachineId { get; set; }

        [Preserve]
        public string Username { get; set; }

        [Preserve]
        public string Password { get; set; }

        [Preserve]
        public int LoginStatus { get; set; }

        [Preserve]
        public RealmAccount() { }
    }
}
