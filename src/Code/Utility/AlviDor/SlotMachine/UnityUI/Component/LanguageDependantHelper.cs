/*
 * Runs inspector-configured UnityEvents that match the current locale, and falls back to the
 * entries for fallBackLanguage when none match. SetupLocaleListener is called from both Awake and
 * Start. Once the localization manager exists, it registers for updates and applies the manager's
 * current locale; until then it applies EN and retries on the next call. Later locale changes
 * arrive through OnLocaleUpdated. When manualExecute is set, automatic application is suppressed
 * and only the public Execute applies a locale.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using System;

    using UnityEngine;

    using ValbeTia.Utils;
    using BriveMex.Language;

    public class LanguageDependantHelper : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField]
        private Properties[] propertieses;
        [SerializeField]
        private bool manualExecute;
        [SerializeField]
        private LocaleType fallBackLanguage;

        /// <summary>
        /// Set only after registration succeeds, so the call from Start can still register if the
        /// manager was missing during Awake.
        /// </summary>
        private bool localeSetuped;

        private void Awake()
        {
            SetupLocaleListener();
        }
        private void Start()
        {
            SetupLocaleListener();
        }

        private void SetupLocaleListener()
        {
            if (localeSetuped)
            {
                return;
            }
            
            if (Integrate.AdaptiveGameManager.mLocalizationManagerHandler != null)
            {
                Integrate.AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(Integrate.AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);
                localeSetuped = true;
            }
            else
            {
                // Setup is not marked done here. If the manager appears by Start, the events run
                // twice: first for EN, then for the current locale.
                ChangeLanguage(LocaleType.EN);
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }
        private void ChangeLanguage(LocaleType locale)
        {
            if (!manualExecute)
            {
                Execute(locale);
            }
        }

        public void Execute()
        {
            // Reads the manager directly, so the manager must exist when this is called.
            Execute(Integrate.AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);
        }

        private void Execute(LocaleType locale)
        {
            bool executed = false;
            // Every entry whose locale matches is invoked, not only the first one.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    propertieses[i].unityEvent.Invoke();
                    executed = true;
                }
            }
            // The fallback runs only when no entry matched. With fallBackLanguage equal to the
            // missing locale, nothing runs at all.
            if (!executed)
            {
                ExecuteOnFallback();
            }
        }

        private void ExecuteOnFallback()
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == fallBackLanguage)
                {
                    propertieses[i].unityEvent.Invoke();
                }
            }
        }

        [Serializable]
        public class Properties
        {
            public LocaleType locale;
            public UnityEngine.Events.UnityEvent unityEvent;
        }
    }
}
