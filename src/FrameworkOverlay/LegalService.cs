/*
 * Gates play on accepted terms and on a personalised-ad choice, both stored in PlayerPrefs.
 * CheckTerms gets the current legal version from the version control service and compares it with
 * the stored agreed version, treating a missing value as -1. When the stored version is older, it
 * queues a terms popup, and dismissing that popup stores the version and continues. CheckAdOptIn
 * asks only when ads are enabled and no choice is stored, and saves the answer as 1 or 0. The
 * services fetched in OnCompleteInitialisation must be set before either check runs.
 */
using CoreFramework;
using UnityEngine;

namespace FrameworkOverlay
{
    public class LegalService : Service
    {
        // Store
        protected const string k_keyCurrentTermsAgreed = "CurrentTermsAgreed";
        /// <summary>
        /// Stores 1 for opted in and 0 for opted out. Having the key at all means the question was
        /// answered.
        /// </summary>
        protected const string k_keyAdOptIn = "AdOptIn";

        // Requests
        protected const int k_undefinedVersion = -1;

        // Framework
        protected PopupService m_popupService;
        protected LocalisationService m_localisationService;
        protected VersionControlService m_versionControlService;

        // Requests
        protected int m_termsVersion;

        // Status
        protected bool m_personalisedAds = false;

        // Settings
        public string m_popupTerms = nameof(PopupNames.PopupPrivacyNotice);
        /// <summary>
        /// Popup names passed to the popup service. They must resolve to a PopupPrivacyNoticeView
        /// and a PopupYesNoView, or the casts below yield null.
        /// </summary>
        public string m_popupOptin = nameof(PopupNames.PopupYesNo);

        /// <summary>
        /// Reflects the stored choice after initialisation, and the popup answer after that.
        /// </summary>
        public bool PersonalisedAdsEnabled { get { return m_personalisedAds; } }

        public override void OnCompleteInitialisation()
        {
            m_popupService = GlobalDirector.Service<PopupService>();
            m_localisationService = GlobalDirector.Service<LocalisationService>();
            m_versionControlService = GlobalDirector.Service<VersionControlService>();

            // Only an explicit stored 1 enables personalised ads. A missing key or a 0 keeps the
            // default of false.
            if (PlayerPrefs.HasKey(k_keyAdOptIn) == true &&
                PlayerPrefs.GetInt(k_keyAdOptIn) == 1)
            {
                m_personalisedAds = true;
            }
        }

        public override System.Type GetBaseType()
        {
            return typeof(LegalService);
        }

        public virtual void CheckTerms(System.Action callback)
        {
            m_versionControlService.CheckLegalVersion((result) =>
            {
                // Kept in a field because the popup's dismiss handler stores this version later.
                m_termsVersion = result;

                // Get current terms
                int currentTermsVersion = PlayerPrefs.HasKey(k_keyCurrentTermsAgreed) ?
                    PlayerPrefs.GetInt(k_keyCurrentTermsAgreed) : k_undefinedVersion;

                // Check if can proceed
                if (currentTermsVersion >= m_termsVersion)
                {
                    // Example: server version 3 with stored 3 (or higher) continues straight away.
                    // Stored 2, or no key (-1), shows the popup.
                    callback?.SafeInvoke();
                }
                else
                {
                    // An existing key means the player agreed to an older version, so the popup
                    // uses the update texts instead of the first-time ones.
                    SpawnTermsPopup(callback, PlayerPrefs.HasKey(k_keyCurrentTermsAgreed));
                }
            });
        }

        public virtual void CheckAdOptIn(System.Action callback)
        {
            // When ads are disabled, nothing is stored, so the question can still be asked once
            // ads are enabled.
            if (GameSettings.Instance().AdsEnabled == false || 
                PlayerPrefs.HasKey(k_keyAdOptIn) == true)
            {
                callback?.SafeInvoke();
            }
            else
            {
                SpawnOptInPopup(callback);
            }
        }

        // PROTECTED

        protected virtual void SpawnTermsPopup(System.Action callback, bool termsUpdated = false)
        {
            // The `as` cast gives null if m_popupTerms names a popup of another type. The calls
            // below then throw.
            PopupPrivacyNoticeView termsPopup = m_popupService.QueuePopup(m_popupTerms, true) as PopupPrivacyNoticeView;
            termsPopup.SetHeaderText(m_localisationService.GetFrameworkText(!termsUpdated ? nameof(FrameworkRefs.TermsHeader) : nameof(FrameworkRefs.TermsHeaderUpdate)));
            termsPopup.SetBodyText(m_localisationService.GetFrameworkText(!termsUpdated ? nameof(FrameworkRefs.TermsBody) : nameof(FrameworkRefs.TermsBodyUpdate)));
            termsPopup.SetConfirmButtonText(m_localisationService.GetFrameworkText(nameof(FrameworkRefs.AcceptTermsButton)));

            // Agreement is recorded on dismissal, with the version fetched by the latest
            // CheckTerms.
            termsPopup.OnPopupDismissed += (popup) =>
            {
                PlayerPrefs.SetInt(k_keyCurrentTermsAgreed, m_termsVersion);
                callback?.SafeInvoke();
            };
        }

        protected virtual void SpawnOptInPopup(System.Action callback)
        {
            PopupYesNoView adOptInPopup = m_popupService.QueuePopup(m_popupOptin, true) as PopupYesNoView;
            // The back button is disabled so the popup can only close with a yes or no answer.
            adOptInPopup.DisableBackButton();
            adOptInPopup.SetHeaderText(m_localisationService.GetFrameworkText(nameof(FrameworkRefs.OptInHeader)));
            adOptInPopup.SetBodyText(m_localisationService.GetFrameworkText(nameof(FrameworkRefs.OptInBody)));
            adOptInPopup.SetConfirmButtonText(m_localisationService.GetFrameworkText(nameof(FrameworkRefs.OptInButton)));
            adOptInPopup.SetCancelButtonText(m_localisationService.GetFrameworkText(nameof(FrameworkRefs.OptOutButton)));

            adOptInPopup.OnPopupDecided +=
                (accepted) =>
                {
                    // Both answers are stored, so CheckAdOptIn won't ask again.
                    if (accepted == true)
                    {
                        m_personalisedAds = true;
                        PlayerPrefs.SetInt(k_keyAdOptIn, 1);
                    }
                    else
                    {
                        m_personalisedAds = false;
                        PlayerPrefs.SetInt(k_keyAdOptIn, 0);
                    }

                    callback?.SafeInvoke();
                };
        }
    }
}
