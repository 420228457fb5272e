/*
 * Drives the popup for entering and leaving bonus mode in this room. While the component is
 * enabled, the collect button's click is routed to PressFreeSpinButton. Awake makes the fade
 * background transparent and places the bonus popup before the base setup runs. ShowBonus reads
 * spinManager's enter and exit flags, refreshes the language, then shows the popup and fades the
 * background to half opacity. HandleLanguage swaps the title and button sprites for the locale,
 * writes the total win on exit, and fills the continue labels.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.PayTable;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2700PopUp : PopUpManagerV1
    {
        public GameObject youWinGO;
        public GameObject congratzGO;
        /// <summary>
        /// Must carry both a tk2dUIItem for the click and a tk2dSprite for the language swap.
        /// </summary>
        public GameObject popUpCollectBtn;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (popUpCollectBtn != null)
            {
                // Added here and removed in OnDisable, so each enable cycle keeps exactly one
                // subscription. Without the removal, re-enabling would stack handlers and fire
                // PressFreeSpinButton several times per click.
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
            }
        }

        protected override void Awake()
        {
            // Starting at alpha 0 lets the later LeanTween.alpha call fade the background in to
            // 0.5 over one second.
            fadeBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            bonusPopUp.transform.localPosition = new Vector3(0, -3.5f, -2.5f);
            bonusPopUp.transform.parent.localPosition = Vector3.zero;
            base.Awake();
        }

        public override void ShowBonus()
        {
            // If both flags are set, entering takes priority and the exit branch does not run.
            if (spinManager.enterBonusMode)
            {
                Handheld.Vibrate();
                PlayEnterBonusSFX();
                SM_TopUIBarManager.Instance.HideAllPopUp();
                // The language is applied before the popup is shown, so the popup never appears
                // with stale sprites or text.
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                ShowBonusPopup(true);
                LeanTween.alpha(fadeBackground, 0.5f, 1f);
            }
            else if (spinManager.exitBonusMode)
            {
                spinManager.inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();     
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                // The exit sound and the background fade each wait one second, and ShowBonusPopup
                // is also passed 1f. The returned audio source is kept in audioSrcExitFeature.
                CommonFunction.DelayCall(this, 1f, () =>
                    {
                        audioSrcExitFeature = PlayExitBonusSFX();
                    });
                ShowBonusPopup(true, 1f, true);
                LeanTween.alpha(fadeBackground, 0.5f, 1f).setDelay(1f);
            }
        }

        protected override void HandleLanguage(LanguageData data)
        {
            if (true)
            {
                if (data.localeCode == LocaleCode.CN)
                {
                    // The CN locale uses the "_CN" sprite names. Every other locale gets the
                    // English ones.
                    youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
                    congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
                    popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                }
                else
                {
                    youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
                    congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
                    popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
                }

                if (spinManager.exitBonusMode)
                {
                    // The win is written only on exit, when spinManager.slotdata.totalWin holds
                    // the total to show.
                    long winAmount = (spinManager.slotdata.totalWin);
                    if (textBonus != null)
                    {
                        // The format groups digits by thousands and always keeps at least one
                        // digit: 1234567 becomes "1,234,567" and 0 becomes "0". The group
                        // separator follows the current culture.
                        textBonus.GetComponent<tk2dTextMesh>().text = winAmount.ToString("###,###,###,##0");
                    }
                }

                // Unassigned entries are skipped, and every assigned one gets the same
                // titleContinue text.
                for (int i = 0; i < titleContinue.Length; i++)
                {
                    if (titleContinue[i] != null)
                    {
                        titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
                    }
                }
            }
        }

        protected override void PlayEnterFeaturesSFX()
        {
            // Entering a feature here plays the free-spin entry clip through the audio mixer
            // manager.
            audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
        }

        /// <summary>
        /// Waits the given seconds and then invokes oncomplete. It only runs when started as a
        /// coroutine.
        /// </summary>
        IEnumerator delayfunc(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
        }
    }
}
