using System;
using Integrate;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using BriveMex.Language;
using ILocaleUpdated = BriveMex.Language.ILocaleUpdated;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Jackpot result panel that shows objects chosen by jackpot category and current locale, and
    /// animates the win amount. Setup wires the collect buttons and, if a localization manager
    /// exists, registers for locale updates and reads the current locale. Pre-activation resets the
    /// text to "0", stores the amount and category, and applies the object visibility again.
    /// StartSlideNumber, called from elsewhere, slides the text up to the stored amount and enables
    /// the buttons. A button click disables them, raises the skip event and skips the slide. The
    /// onNumberSlideCompleted event fires when the slider reports that the slide has finished.
    /// </summary>
    public class JackpotFinalPopOutPanelV2 : PopOutPanel, ILocaleUpdated {
        [System.Serializable]
        public class Properties {
            [System.Serializable]
            public class LanguageProperties {
                public BriveMex.Language.LocaleType   locale;
                public GameObject[] objectReferences;
            }

            public ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory jackpotType;
            public LanguageProperties[] languagePropertieses;

            /// <summary>
            /// Every language entry is set: entries whose locale matches are shown, all others are
            /// hidden, so two entries with the same locale are both shown.
            /// </summary>
            public void ApplyLanguageActivation( BriveMex.Language.LocaleType currentLocaleType) {
                for (int i = 0; i < languagePropertieses.Length; i++) {
                    bool checkValue = languagePropertieses[ i].locale == currentLocaleType;

                    for (int j = 0; j < languagePropertieses[ i].objectReferences.Length; j++) {
                        languagePropertieses[ i].objectReferences[ j].SetActive( checkValue);
                    }
                }
            }

            public void DisableObjects() {
                for (int i = 0; i < languagePropertieses.Length; i++) {
                    for (int j = 0; j < languagePropertieses[ i].objectReferences.Length; j++) {
                        languagePropertieses[ i].objectReferences[ j].SetActive( false);
                    }
                }
            }
        }

        [SerializeField] private Properties[] propertieses;
        [SerializeField] private UITextNumberSlider winAmountSlider;
        [SerializeField] private Button[]   collectButtons;
        [SerializeField] private TriggerEvent   triggerEvent;

        public void StartSlideNumber() {
            winAmountSlider.SlideNumber( targetAmount, (long amount) => { NumberSlideCompleted(); } );

            for (int i = 0; i < collectButtons.Length; i++) {
                collectButtons[ i].interactable = true;
            }
        }

        [System.Serializable]
        public class TriggerEvent {
            public UnityEvent   onSkipButtonClicked;
            public UnityEvent   onNumberSlideCompleted;
        }

        JackpotCategory currentJackpotType;
        long    targetAmount;
        BriveMex.Language.LocaleType currentLocaleType;

        /// <summary>
        /// Only the entry for the current jackpot category gets locale-based visibility; objects of
        /// all other categories are hidden.
        /// </summary>
        public void RefreshLocale() {
            for (int i = 0; i < propertieses.Length; i++) {
                if ( propertieses[ i].jackpotType == currentJackpotType) {
                    propertieses[ i].ApplyLanguageActivation( currentLocaleType);
                }else{
                    propertieses[ i].DisableObjects();
                }
            }
        }

        protected override void ExecuteSetup( object[] parameters)
        {
            base.ExecuteSetup( parameters);

            for (int i = 0; i < collectButtons.Length; i++) {
                collectButtons[ i].onClick.AddListener( CollectButtonClicked);
            }

            // Without a localization manager, no listener is registered and currentLocaleType
            // keeps its default enum value.
            if ( AdaptiveGameManager.mLocalizationManagerHandler != null) {
                AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener( this);

                currentLocaleType = AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale;
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            // Here the base pre-activation step runs before the base pre-activation setup.
            base.ExecutePreActive();

            base.ExecutePreActiveSetup( parameters);

            // Starts the text at "0" so the slide begins from zero rather than from the last
            // showing's amount.
            winAmountSlider.SetTextComponentValue( "0");

            // The first parameter must be a JackpotData, or the cast throws.
            SlotDataController.JackpotData data = (SlotDataController.JackpotData) parameters[ 0];

            SetTargetAmount( data.amount);
            currentJackpotType = (ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory)data.type;

            // Visibility is applied here with the category just stored, and again on activation in
            // case the locale changed in between.
            RefreshLocale();
        }

        private void SetTargetAmount( long targetAmount)
        {
            this.targetAmount = targetAmount;
        }

        /// <summary>
        /// All buttons are disabled before the skip so that a second click does nothing.
        /// </summary>
        private void CollectButtonClicked()
        {
            for (int i = 0; i < collectButtons.Length; i++) {
                collectButtons[ i].interactable = false;
            }

            triggerEvent.onSkipButtonClicked.Invoke();
            winAmountSlider.SkipSlide();
        }

        private void NumberSlideCompleted()
        {
            triggerEvent.onNumberSlideCompleted.Invoke();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            RefreshLocale();
        }

        /// <summary>
        /// Only stores the new locale; visibility changes on the next RefreshLocale call, at
        /// pre-activation or activation.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            currentLocaleType = _localeData.GetLocaleType();
        }
    }
}
