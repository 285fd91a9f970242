/*
 * Stores one user-settings row in the Realm database and converts it to and from UserSettingDto.
 * Load creates the row with defaults if none exists. Save overwrites the first row or adds one.
 */
using System.Linq;
using Realms;
using Scalable.Dtos;
using Scalable.Services;

namespace Scalable
{
    public class PersistenceService : IPersistenceService
    {
        private readonly string DefaultAddress = "remote-gateway.example";

        public UserSettingDto Load()
        {
            var configuration = RealmConfiguration.DefaultConfiguration;
            // This changes the shared default configuration, so Save's parameterless GetInstance
            // uses the same schema version only after Load has run.
            configuration.SchemaVersion = 4;
            var realm = Realm.GetInstance(configuration);
            var setting = realm.All<RealmUserSetting>().FirstOrDefault();
            // On first run a row with Celsius display, the default address and no privacy consent
            // is written inside a transaction.
            if (setting == null) {
                realm.Write(() =>
                {
                    setting = realm.Add(new RealmUserSetting
                    {
                        TemperatureDisplay = (int)TemperatureDisplay.CelciusOne,
                        InternetAddress = this.DefaultAddress,
                        PrivacyConsent = false,
                        PrivacyConsentRevision = "",
                    });
                });
            }

            return new UserSettingDto
            {
                TemperatureDisplay = (TemperatureDisplay)setting.TemperatureDisplay,
                InternetAddress = setting.InternetAddress ?? this.DefaultAddress,
                PrivacyConsent = setting.PrivacyConsent,
                PrivacyConsentRevision = setting.PrivacyConsentRevision,
            };
        }

        public void Save(UserSettingDto userSetting)
        {
            var realm = Realm.GetInstance();
            realm.Write(() =>
            {
                // Reads and writes inside one transaction; later rows, if any, are left unchanged.
                var setting = realm.All<RealmUserSetting>().FirstOrDefault() ?? realm.Add(new RealmUserSetting());
                setting.TemperatureDisplay = (int)userSetting.TemperatureDisplay;
                setting.InternetAddress = userSetting.InternetAddress;
                setting.PrivacyConsent = userSetting.PrivacyConsent;
                setting.PrivacyConsentRevision = userSetting.PrivacyConsentRevision;
            });
        }
    }
}
