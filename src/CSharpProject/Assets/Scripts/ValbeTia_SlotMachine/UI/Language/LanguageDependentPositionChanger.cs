/*
 * Moves a target object to a per-locale local position and follows locale changes from the global
 * localization handler. Setup is tried in both Awake and Start, and the localeSetuped flag makes
 * registration happen once. Until the handler exists, the EN position is applied. A locale without
 * an entry falls back to fallBackLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;
using Integrate;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class LanguageDependentPositionChanger : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private GameObject objectComponent;

        [SerializeField]
        private Properties[] propertieses = new Properties[] { new Properties(LocaleType.EN, new Vector3()), new Properties(LocaleType.CN, new Vector3()) };

        [SerializeField]
        private LocaleType fallBackLanguage;

        private bool localeSetuped = false;

        private void Awake()
        {
            if(objectComponent == null)
            {
                Debug.LogError("On " + gameObject.name + " imageComponent is missing!");
            }

            SetupLocaleListener();
        }

        private void Start()
        {
            SetupLocaleListener();
        }

        private void SetupLocaleListener()
        {
            if(localeSetuped)
            {
                return;
            }

            // If the handler is still null in Awake, the flag stays false and Start tries again.
            // If it is null both times, the object only ever gets the EN position and never
            // receives updates.
            if (AdaptiveGameManager.mLocalizationManagerHandler != null)
            {
                AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);
                localeSetuped = true;
            }
            else
            {
                ChangeLanguage(LocaleType.EN);
            }
        }

        /// <summary>
        /// Applies the stored position for locale directly, without the fallback that
        /// ChangeLanguage adds.
        /// </summary>
        public void UpdatePropertiesSprite(LocaleType locale, Sprite sprite)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    objectComponent.transform.localPosition = propertieses[i].position;
                }
            }
        }

        private void SetPosition(LocaleType locale)
        {
            // The loop does not stop at the first match, so with duplicate locale entries the last
            // one sets the position. If no entry matches, the object stays where it is.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    objectComponent.transform.localPosition = propertieses[i].position;
                }
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }

        private void ChangeLanguage(LocaleType locale)
        {
            if(ContainsProperties(locale))
            {
                SetPosition(locale);
            }
            else
            {
                // If fallBackLanguage has no entry either, SetPosition finds nothing and the
                // position is left unchanged.
                SetPosition(fallBackLanguage);
            }
        }

        private bool ContainsProperties(LocaleType locale)
        {
            for(int i=0; i< propertieses.Length; i++)
            {
                if(propertieses[i].locale == locale)
                {
                    return true;
                }
            }
            return false;
        }
    }

    [System.Serializable]
    public class Properties
    {
        public LocaleType locale;
        public Vector3 position;

        public Properties(LocaleType _locale, Vector3 _pos)
        {
            locale = _locale;
            position = _pos;
        }
    }
}
