/*
 * Cycles the lobby jackpot panel through each game server's jackpot figures every five seconds,
 * and relabels the four tier titles when the language changes. SetAllJackpotData takes the
 * dictionary once, copies its keys into an array and starts a coroutine. On each pass the
 * coroutine looks up the current key, shows that server's sprite, name and four amounts, then
 * advances a wrapping index. Start registers the object as an ILanguageManager, and ChangeLanguage
 * sets each assigned title's font by locale and its text from the language data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public class LobbyBottomManager : MonoBehaviour, ILanguageManager
    {
        public const float JackpotSwapInterval = 5f;
        public GameObject textGrand;
        public GameObject textMajor;
        public GameObject textMinor;
        public GameObject textMini;
        public GameObject titleGrand;
        public GameObject titleMajor;
        public GameObject titleMinor;
        public GameObject titleMini;

        public EasyFontTextMesh jackpotServerNameText;
        /// <summary>
        /// Static, so all instances share it, and each instance's Start resets it to 0.
        /// </summary>
        private static int currentIndex;
        private GameServer[] jackpotServers;
        private string[] jackpotIdArray;
        public GameObject gameServerJackpotDiamond;
        [SerializeField] private Dictionary<string, JackpotData> allJackpotDataDictionary;
        [SerializeField] private FontSelection fontSelection;

        /// <summary>
        /// Lets only the first SetAllJackpotData call take effect, and keeps the coroutine looping
        /// while it stays true.
        /// </summary>
        private bool hasStartedJackpotSwappingProcess = false;

        // Use this for initialization
        void Start()
        {
            LanguageManager.Register(this);
            currentIndex = 0;
        }

        public void SetAllJackpotData(Dictionary<string, JackpotData> allJackpotDataDictionary)
        {
            if (hasStartedJackpotSwappingProcess)
                return;

            hasStartedJackpotSwappingProcess = true;
            this.allJackpotDataDictionary = allJackpotDataDictionary;
            // Keys are copied once, so display order follows the dictionary's enumeration, and
            // keys added later are never shown.
            jackpotIdArray = new string[allJackpotDataDictionary.Keys.Count];
            this.allJackpotDataDictionary.Keys.CopyTo(jackpotIdArray, 0);
            StartCoroutine(SwapServerForJackpotResult());
        }

        IEnumerator SwapServerForJackpotResult()
        {
            while (hasStartedJackpotSwappingProcess)
            {
                string gameServerId = jackpotIdArray[currentIndex];

                // The dictionary is held by reference, so a copied id may be gone; missing ids are
                // skipped, but the index still advances.
                if (allJackpotDataDictionary != null && allJackpotDataDictionary.ContainsKey(gameServerId))
                {
                    JackpotData data = allJackpotDataDictionary[gameServerId];

                    // The sprite is looked up by the server id itself.
                    gameServerJackpotDiamond.GetComponent<tk2dSprite>().SetSprite(gameServerId);
                    jackpotServerNameText.Text = data.Name;

                    // Groups digits with the current culture's separator, for example 1234567
                    // becomes "1,234,567", and the final 0 placeholder makes zero show as "0".
                    textGrand.GetComponent<EasyFontTextMesh>().Text = data.Grand.ToString("###,###,###,##0");
                    textMajor.GetComponent<EasyFontTextMesh>().Text = data.Major.ToString("###,###,###,##0");
                    textMinor.GetComponent<EasyFontTextMesh>().Text = data.Minor.ToString("###,###,###,##0");
                    textMini.GetComponent<EasyFontTextMesh>().Text = data.Mini.ToString("###,###,###,##0");
                }

                // Wraps using the dictionary's current key count, for example with 3 keys index 2
                // becomes 3 % 3 = 0.
                currentIndex = (currentIndex = currentIndex + 1) % allJackpotDataDictionary.Keys.Count;
                yield return new WaitForSeconds(JackpotSwapInterval);
            }
        }

        /// <summary>
        /// Each title is updated only if assigned, with its font set before its text.
        /// </summary>
        public void ChangeLanguage(LanguageData manager) {
            if (titleGrand != null)
            {
                SetFontType(LanguageManager.Locale, titleGrand.GetComponent<EasyFontTextMesh>());
                titleGrand.GetComponent<EasyFontTextMesh>().Text = manager.titleGrand;
            }

            if (titleMajor != null)
            {
                SetFontType(LanguageManager.Locale, titleMajor.GetComponent<EasyFontTextMesh>());
                titleMajor.GetComponent<EasyFontTextMesh>().Text = manager.titleMajor;
            }
           
            if (titleMinor != null)
            {
                SetFontType(LanguageManager.Locale, titleMinor.GetComponent<EasyFontTextMesh>());
                titleMinor.GetComponent<EasyFontTextMesh>().Text = manager.titleMinor;
            }
            
            if (titleMini != null)
            {
                SetFontType(LanguageManager.Locale, titleMini.GetComponent<EasyFontTextMesh>());
                titleMini.GetComponent<EasyFontTextMesh>().Text = manager.titleMini;
            }
        }

        /// <summary>
        /// Chooses enFont for English and cnFont for every other locale, reading
        /// LanguageManager.Locale rather than the parameter.
        /// </summary>
        private void SetFontType(LocaleCode LanguageType, EasyFontTextMesh easyFont)
        {
            if (LanguageManager.Locale == LocaleCode.en)
                easyFont.FontType = fontSelection.enFont;
            else
                easyFont.FontType = fontSelection.cnFont;
        }

        /// <summary>
        /// Serializable so both fonts can be assigned in the Unity Inspector.
        /// </summary>
        [Serializable]
        public class FontSelection
        {
            public Font cnFont;
            public Font enFont;
        }
    }
}
