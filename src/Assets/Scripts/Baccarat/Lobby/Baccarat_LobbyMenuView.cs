/*
 * Drives the lobby pop-up menu. It scales a menu panel in and out with LeanTween, plays menu
 * sounds, and opens the how-to-play or bet-history view before closing itself. A language button
 * toggles between English (code 0) and Chinese and updates three things: the paired
 * englishObj/chineseObj indicators, the localization language string and gameImpl's language. The
 * indicators are set again from gameImpl.languageCode whenever the object is enabled or shown.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyMenuView : MonoBehaviour
    {
        //prefab
        [SerializeField] GameObject bgObj;
        [SerializeField] GameObject menuBaseObj;
        [SerializeField] GameObject languageBtn;
        [SerializeField] GameObject historyBtn;
        [SerializeField] GameObject howToPlayBtn;
        [SerializeField] GameObject[] englishObj;
        [SerializeField] GameObject[] chineseObj;

        [SerializeField] Baccarat_LobbyBetHistoryView betHistoryView;
        [SerializeField] Baccarat_LobbyHowToPlayView howToPlayView;
        [SerializeField] Baccarat_LobbyTopView topView;

        GameImpl gameImpl;
        /// <summary>
        /// Holds the id of the running open or close tween, so the next Show or Hide can cancel it.
        /// </summary>
        int openId;

        private void Awake()
        {
            // gameImpl is looked up here because OnEnable reads it, and Unity runs Awake before
            // OnEnable on the same component.
            gameImpl = FindObjectOfType<GameImpl>();
            bgObj.GetComponent<Button>().onClick.AddListener(Hide);
            historyBtn.GetComponent<Button>().onClick.AddListener(BetHistorySelected);
            howToPlayBtn.GetComponent<Button>().onClick.AddListener(HowToPlaySelected);
            languageBtn.GetComponent<Button>().onClick.AddListener(LanguageSelected);
        }

        private void OnEnable()
        {
            // Index 0 and 1 of each array form a pair. With code 0, englishObj[0] and
            // chineseObj[1] are on; with any other code the reverse holds.
            if (gameImpl.languageCode == 0) //English
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
            }
            else //Chinese
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
            }
        }

        public void Show()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayMenuBtn();

            // Cancelling the previous tween first stops a close still in progress from firing its
            // completion callback and deactivating the panel that was just reopened. The panel
            // then grows from scale 0 to 1 over 0.3 seconds.
            LeanTween.cancel(openId);
            bgObj.SetActive(true);
            menuBaseObj.SetActive(true);
            menuBaseObj.transform.localScale = new Vector3(0f, 0f, 0f);
            openId = LeanTween.scale(menuBaseObj, new Vector3(1f, 1f, 1f), 0.3f).setEaseOutCubic().id;

            if (gameImpl.languageCode == 0) //English
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
            }
            else //Chinese
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
            }
        }

        public void Hide()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayClosePopUp();
            bgObj.SetActive(false);
            LeanTween.cancel(openId);
            FindObjectOfType<Baccarat_SfxController>().PlayClosePopUp();
            // The panel stays active while it shrinks to 0 over 0.3 seconds and is deactivated
            // only when the tween completes. The id is stored so that a Show in the meantime
            // cancels that deactivation.
            openId = LeanTween.scale(menuBaseObj, new Vector3(0f, 0f, 0f), 0.3f).setEaseInCubic().setOnComplete(() =>
            {
                menuBaseObj.SetActive(false);
            }).id;
            topView.CloseMenuAnimation();
        }

        void HowToPlaySelected()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayMenuOption();
            // The target view is shown before Hide starts closing the menu.
            howToPlayView.Show();
            Hide();
        }

        void BetHistorySelected()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayMenuOption();
            betHistoryView.Show();
            Hide();
        }

        void LanguageSelected()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayMenuOption();
            int newLanguageCode;
            // Any code other than 0 counts as Chinese, so the new code is always 0 or 1.
            if (gameImpl.languageCode == 0) //English,  switch to Chinese
            {
                newLanguageCode = 1;
            }
            else //Chinese, switch to English
            {
                newLanguageCode = 0;
            }
            if (newLanguageCode == 0) //English
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
                WelleNia.Localization.Localization.language = "En";
            }
            else //Chinese
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
                WelleNia.Localization.Localization.language = "Cn";
            }
            // gameImpl is updated last, after the indicators and the localization string have
            // changed.
            gameImpl.SetLanguage(newLanguageCode);
        }
    }
}
