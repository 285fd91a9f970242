/*
 * Holds the user's temperature display, internet address and privacy consent, loaded once from an
 * IPersistenceService. It also supplies selectable temperatures for the display setting. The
 * loaded DTO is kept and reused: each Save method writes its field into it, persists the whole
 * DTO, then updates the matching property. The plain property setters change memory only.
 */
using System.Collections.Generic;
using Scalable.Services;
using Scalable.Utilities;

namespace Scalable.Models
{
    public class UserSetting : NotificationObject
    {
        private readonly IPersistenceService persistenceService;
        private readonly Scalable.Dtos.UserSettingDto dto;
        private TemperatureDisplay temperatureDisplay;
        private string internetAddress;
        private bool privacyConsent;
        private string privacyConsentRevision;
        /// <summary>
        /// SavePrivacyConsent stores this revision whatever the consent value, so a refusal also
        /// clears IsPrivacyUpdated.
        /// </summary>
        private readonly string PrivacyRevision = "2";

        public UserSetting(IPersistenceService persistenceService)
        {
            this.persistenceService = persistenceService;

            this.dto = persistenceService.Load();
            // Property setters are used so that loaded values differing from the field defaults
            // raise change events.
            this.TemperatureDisplay = this.dto.TemperatureDisplay;
            this.InternetAddress = this.dto.InternetAddress;
            this.PrivacyConsent = this.dto.PrivacyConsent;
            this.PrivacyConsentRevision = this.dto.PrivacyConsentRevision;
        }

        public TemperatureDisplay TemperatureDisplay
        {
            get => this.temperatureDisplay;
            set
            {
                if (this.temperatureDisplay != value)
                {
                    this.temperatureDisplay = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public string InternetAddress
        {
            get => this.internetAddress;
            set
            {
                if (this.internetAddress != value)
                {
                    this.internetAddress = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool PrivacyConsent
        {
            get => this.privacyConsent;
            set
            {
                if (this.privacyConsent != value)
                {
                    this.privacyConsent = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public string PrivacyConsentRevision
        {
            get => this.privacyConsentRevision;
            set
            {
                if (this.privacyConsentRevision != value)
                {
                    this.privacyConsentRevision = value;
                    this.RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Example: a stored revision of null compares unequal, so this stays true until
        /// SavePrivacyConsent stamps the current revision.
        /// </summary>
        public bool IsPrivacyUpdated => this.privacyConsentRevision != this.PrivacyRevision;

        public IEnumerable<int> SelectableTemperatures(int currentDt)
        {
            // Wraps the value in Some and delegates to the Option overload.
            return this.SelectableTemperatures(Option.Some(currentDt));
        }

        public IEnumerable<int> SelectableTemperatureRange(int currentDt)
        {
            return TemperatureUtility.GetSelectableTemperatureForRange(this.temperatureDisplay);
        }

        public IEnumerable<int> SelectableTemperatures(Option<int> currentDt)
        {
            // TemperatureUtility builds the list from the optional current value and the display
            // setting.
            return TemperatureUtility.GetSelectableTemperatureForPattern(currentDt, this.temperatureDisplay);
        }

        public void SaveTemperature(TemperatureDisplay display)
        {
            this.dto.TemperatureDisplay = display;
            // The DTO is persisted before the property changes, so change listeners run after the
            // save has been issued. The same order holds in the other Save methods.
            this.persistenceService.Save(this.dto);

            this.TemperatureDisplay = display;
        }

        public void SaveInternetAddress(string address)
        {
            this.dto.InternetAddress = address;
            this.persistenceService.Save(this.dto);

            this.InternetAddress = address;
        }

        public void SavePrivacyConsent(bool privacyConsent)
        {
            this.dto.PrivacyConsent = privacyConsent;
            this.dto.PrivacyConsentRevision = this.PrivacyRevision;
            this.persistenceService.Save(this.dto);

            this.PrivacyConsent = privacyConsent;
            this.PrivacyConsentRevision = this.PrivacyRevision;
        }
    }
}
