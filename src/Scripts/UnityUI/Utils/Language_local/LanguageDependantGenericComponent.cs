/*
 * Base class for components that hold one data value of type T per locale and apply the one for
 * the current language through ExecuteSetData. On Awake it registers with the adaptive game
 * manager's localization handler, if there is one, and applies that handler's current locale;
 * later changes arrive through OnLocaleUpdated. Without a handler it applies EN once. A locale
 * with no entry falls back to fallBackLanguage.
 */
using UnityEngine;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.Language
{
    public abstract class LanguageDependantGeneric<T> : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private LocaleType fallBackLanguage;

        /// <summary>
        /// Starts with EN and CN entries holding default data, to be filled in the inspector.
        /// </summary>
        [SerializeField]
        private Properties[] propertieses = new Properties[] { new Properties(LocaleType.EN), new Properties(LocaleType.CN) };

        private bool localeSetuped = false;

        protected virtual void Awake()
        {
            SetupLocaleListener();
        }

        private void SetupLocaleListener()
        {
            // Prevents a second registration once the handler has been found.
            if (localeSetuped)
            {
                return;
            }
            {
                if (Integrate.AdaptiveGameManager.mLocalizationManagerHandler != null)
                {
                    Integrate.AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
                    ChangeLanguage(Integrate.AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);

                    localeSetuped = true;
                }
                else
                {
                    // Without a handler, nothing is registered and localeSetuped stays false.
                    ChangeLanguage(LocaleType.EN);
                }
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }

        private void ChangeLanguage(LocaleType locale)
        {
            if (ContainsProperties(locale))
            {
                SetData(locale);
            }

            else
            {
                // If the fallback locale has no entry either, SetData finds nothing and no data is
                // applied.
                SetData(fallBackLanguage);
            }
        }

        private void SetData(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                // There is no break, so every entry with this locale is applied in array order and
                // the last one wins.
                if (propertieses[i].locale == locale)
                {
                    ExecuteSetData(propertieses[i].data);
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

        protected abstract void ExecuteSetData(T data);

        [System.Serializable]
        public class Properties
        {
            public LocaleType locale;
            public T data;

            public Properties(LocaleType locale)
            {
                this.locale = locale;
            }
        }
    }
}
