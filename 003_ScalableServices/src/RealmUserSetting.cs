/*
 * Realm-stored user preferences: temperature display as an integer, an internet address, and
 * whether privacy consent was given and for which revision.
 */
namespace Scalable.Services
{
    using Realms;
    using Scalable.Models;

    [Preserve(AllMembers = true)]
    public partial class RealmUserSetting : RealmObject
    {
        [Preserve]
        public int TemperatureDisplay { get; set; }

        [Preserve]
        public string InternetAddress { get; set; }

        [Preserve]
        public bool PrivacyConsent { get; set; }

        [Preserve]
        public string PrivacyConsentRevision { get; set; }

        [Preserve]
        public RealmUserSetting() { }
    }
}
