/*
 * Switches on the GameObjects listed for the active locale and switches off those of every other
 * locale. It tries to register with the localization handler from Awake and again from Start, then
 * follows locale changes through OnLocaleUpdated. Refresh reapplies the last locale, and all
 * switching goes through ChangeLanguage.
 */
using UnityEngine;
using BriveMex.Language;
using Integrate;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Activates the objects set for the current locale (or the fallback locale) and deactivates the others.
    /// </summary>
    public class LanguageDependantObjectsActivator : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private ObjectsProperties[] propertieses;

        [SerializeField]
        private LocaleType fallBackLanguage;

        /// <summary>
        /// True only after registration, which stops Start from registering a second time.
        /// </summary>
        private bool localeSetuped = false;

        /// <summary>
        /// Remembered so Refresh can apply it again.
        /// </summary>
        private LocaleType currentLocale = LocaleType.EN;

        private void Awake()
        {
            SetupLocaleListener();
        }

        private void Start()
        {
            SetupLocaleListener();
        }

        /// <summary>
        /// Applies the current locale again (after something else has switched the objects).
        /// </summary>
        public void Refresh()
        {
            ChangeLanguage(currentLocale);
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }

        private void SetupLocaleListener()
        {
            if (localeSetuped)
            {
                return;
            }

            if (AdaptiveGameManager.mLocalizationManagerHandler != null)
            {
                AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);
                localeSetuped = true;
            }
            else
            {
                // No handler yet: EN is shown without registering, and Start retries.
                ChangeLanguage(LocaleType.EN);
            }
        }

        private void ChangeLanguage(LocaleType locale)
        {
            currentLocale = locale;
            // Unknown locales use fallBackLanguage; if that has no entry either, every listed
            // object ends up inactive.
            LocaleType appliedLocale = ContainsProperties(locale) ? locale : fallBackLanguage;

            // Everything else is deactivated first and the chosen set activated after, so an
            // object listed under both the chosen locale and another one ends up active.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale != appliedLocale)
                {
                    SetObjectsActive(propertieses[i].objects, false);
                }
            }
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == appliedLocale)
                {
                    SetObjectsActive(propertieses[i].objects, true);
                }
            }
        }

        private void SetObjectsActive(GameObject[] objects, bool active)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                // Empty slots in an object array are skipped.
                if (objects[i] != null)
                {
                    objects[i].SetActive(active);
                }
            }
        }

        private bool ContainsProperties(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    return true;
                }
            }
            return false;
        }

        [System.Serializable]
        public class ObjectsProperties
        {
            public LocaleType locale;
            public GameObject[] objects;
        }
    }
}
