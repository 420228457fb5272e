/*
 * Puts on an Image the sprite that matches the active locale, taken from a serialized list of
 * locale and sprite pairs. Setup runs from both Awake and Start until the localization handler
 * exists. Once it does, the component registers as a locale listener, and later locale changes
 * arrive through OnLocaleUpdated. UpdatePropertiesSprite lets sprites be filled in after startup
 * and then reapplies the remembered locale. Every path ends in ChangeLanguage, which picks the
 * locale and writes the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;
using Integrate;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Shows on its Image the sprite set for the current locale (or the fallback locale).
    /// </summary>
    public class LanguageDependentSpriteChanger : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private Image imageComponent;

        /// <summary>
        /// Defaults to one entry each for EN and CN whose sprites stay null until set in the
        /// inspector or by UpdatePropertiesSprite.
        /// </summary>
        [SerializeField]
        private SpriteProperties[] propertieses = new SpriteProperties[] { new SpriteProperties(LocaleType.EN), new SpriteProperties(LocaleType.CN) };

        [SerializeField]
        private LocaleType fallBackLanguage;

        /// <summary>
        /// Set only once registration succeeds, so the second call from Start does not register the
        /// listener twice.
        /// </summary>
        private bool localeSetuped = false;

        /// <summary>
        /// Remembered so UpdatePropertiesSprite can reapply it after a sprite arrives.
        /// </summary>
        private LocaleType currentLocale = LocaleType.EN;

        private void Awake()
        {
            if (imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }

            SetupLocaleListener();
        }

        private void Start()
        {
            // Second attempt, for when the localization handler did not exist yet during Awake.
            SetupLocaleListener();
        }

        /// <summary>
        /// Sets the sprite of a locale (as the asset loader hands it on), shown at once if it is the current one.
        /// </summary>
        public void UpdatePropertiesSprite(LocaleType locale, Sprite sprite)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    // Every entry with that locale gets the sprite, so duplicate entries stay in
                    // step.
                    propertieses[i].sprite = sprite;
                }
            }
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
                // Without a handler EN is shown and nothing is registered; Start gets one more
                // try.
                ChangeLanguage(LocaleType.EN);
            }
        }

        private void ChangeLanguage(LocaleType locale)
        {
            currentLocale = locale;
            // A locale with no entry falls back to fallBackLanguage; if that has no entry either,
            // the Image keeps its old sprite. With duplicate entries the last match wins.
            LocaleType appliedLocale = ContainsProperties(locale) ? locale : fallBackLanguage;

            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == appliedLocale && imageComponent != null)
                {
                    imageComponent.sprite = propertieses[i].sprite;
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
        public class SpriteProperties
        {
            public LocaleType locale;
            public Sprite sprite;

            public SpriteProperties(LocaleType locale)
            {
                this.locale = locale;
            }
        }
    }
}
