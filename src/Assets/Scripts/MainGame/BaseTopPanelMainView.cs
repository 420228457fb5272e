/*
 * Shows the player's name and credit, tracks the info button as an on/off flag and turns the two
 * sound toggles into one static event carrying both settings. Listeners are wired in Start, while
 * UpdatePlayerDetail and SetTopBarInteraction are driven by callers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fenrivia
{
    // The top bar of the Fenrivia slot and arcade games: the player's name and credit, the info (pay table)
    // button and the music and sound switches.
    public class BaseTopPanelMainView : MonoBehaviour
    {
        public delegate void SoundSettingChanged(bool hasMusic, bool hasSfx);
        /// <summary>
        /// Static, so it fires for any panel instance and listeners can subscribe without a
        /// reference to one.
        /// </summary>
        public static event SoundSettingChanged OnSoundSettingChanged;

        [SerializeField] TextMeshProUGUI playerNameText;
        [SerializeField] TextMeshProUGUI playerCreditText;
        [SerializeField] Button infoButton;
        [SerializeField] Toggle musicToggle;
        [SerializeField] Toggle sfxToggle;
        [SerializeField] Button[] topBarButtons;

        /// <summary>
        /// Flipped on each info click and starting false; it only records state, and no panel is
        /// opened here.
        /// </summary>
        bool isInfoPanelShown;
        /// <summary>
        /// Both start true rather than taking the toggles' initial values, so the first event
        /// reports true for the setting that has not been touched.
        /// </summary>
        bool hasMusic = true;
        bool hasSfx = true;

        void Start()
        {
            if (infoButton != null)
            {
                infoButton.onClick.AddListener(() => isInfoPanelShown = !isInfoPanelShown);
            }
            if (musicToggle != null)
            {
                musicToggle.onValueChanged.AddListener((value) => { hasMusic = value; RaiseSoundSettingChanged(); });
            }
            if (sfxToggle != null)
            {
                sfxToggle.onValueChanged.AddListener((value) => { hasSfx = value; RaiseSoundSettingChanged(); });
            }
        }

        void RaiseSoundSettingChanged()
        {
            if (OnSoundSettingChanged != null)
            {
                OnSoundSettingChanged(hasMusic, hasSfx);
            }
        }

        // A null name leaves the name shown.
        public void UpdatePlayerDetail(string playerName, double credit)
        {
            if (playerName != null && playerNameText != null)
            {
                playerNameText.text = playerName;
            }
            if (playerCreditText != null)
            {
                // Group separators with at most two decimals; e.g. 1234567.5 shows "1,234,567.5"
                // and 0 shows "0".
                playerCreditText.text = credit.ToString("###,###,###,##0.##");
            }
        }

        public void SetTopBarInteraction(bool isInteractable)
        {
            if (infoButton != null)
            {
                infoButton.interactable = isInteractable;
            }
            // Without a button array, only the info button changes.
            if (topBarButtons == null)
            {
                return;
            }
            foreach (Button button in topBarButtons)
            {
                if (button != null)
                {
                    button.interactable = isInteractable;
                }
            }
        }

        public bool IsInfoPanelShown()
        {
            return isInfoPanelShown;
        }
    }
}
