/*
 * Each enabled text object listens to Localization.OnLanguageChanged and rewrites its Text or
 * TMP_Text, subscribing on enable and unsubscribing on disable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WelleNia.Localization
{
    // On a text object: shows englishText or chineseText as Localization.language says.
    public class UILocalization : MonoBehaviour
    {
        public string englishText;
        public string chineseText;

        private void OnEnable()
        {
            Localization.OnLanguageChanged += ReceiveLocalization;
            // Applies the current language at once, since no event reached this object if the
            // language changed while it was disabled.
            ReceiveLocalization();
        }

        private void OnDisable()
        {
            Localization.OnLanguageChanged -= ReceiveLocalization;
        }

        public void ReceiveLocalization()
        {
            // Any language other than "Cn" shows englishText; a null text leaves the component's
            // text unchanged.
            string text = Localization.language == "Cn" ? chineseText : englishText;
            if (text == null)
            {
                return;
            }
            Text uiText = GetComponent<Text>();
            if (uiText != null)
            {
                uiText.text = text;
            }
            TMP_Text tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = text;
            }
        }
    }
}
