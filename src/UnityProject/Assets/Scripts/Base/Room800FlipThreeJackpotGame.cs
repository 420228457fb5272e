/*
 * Runs a pick-to-reveal jackpot mini-game on top of Room400FlipThreeJackpotGame. Awake shows an
 * intro screen for three seconds and registers for language changes, which swap the title and
 * record-bar sprites. InitializeJackpot plays the intro sound and music, then PrepareJackpotGame
 * clears click state and builds a fresh JackpotHandler before the game is shown. Each
 * RevealASelection asks that handler for a tier, flips and restyles the clicked object, lights the
 * next medal in that tier's row of statusProgressObjects, and starts VerifyIfWinJackpotGame after
 * the summed animation delays. DoJackpotWinHandler hands the result to a JackpotWinAnimationZeus
 * component, whose exit callback hides the game and posts the win amount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using Spine.Unity;
using ValbeTia;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace ValbeTia.SlotMachine.Game
{
    public class Room800FlipThreeJackpotGame : Room400FlipThreeJackpotGame
    {
        public AudioClip jackpotIntroSfx;
        /// <summary>
        /// Reveals made this round; reset in PrepareJackpotGame and compared with
        /// jackpotHandler.totalClickNeeded to lock the board.
        /// </summary>
        private int clickCount;

        [Header("Localization Parts")]
        public Localization locale;

        public GameObject introScreen;

        /// <summary>
        /// Shows the intro before registering with LanguageManager; ChangeLanguage is the override
        /// that receives LanguageData.
        /// </summary>
        protected override void Awake()
        {
            IntroScreenPlay();
            LanguageManager.Register(this);
        }

        void IntroScreenPlay()
        {
            introScreen.SetActive(true);
            SetAwakeItems();
            // WaitForSeconds uses scaled time, so the intro hides after three seconds of game
            // time.
            StartCoroutine(DisableIntroScreen());
        }

        IEnumerator DisableIntroScreen()
        {
            yield return new WaitForSeconds(3f);
            introScreen.SetActive(false);
        }

        /// <summary>
        /// Snaps the object to its parent's origin (and anchored origin when it has a
        /// RectTransform) and hides the ice block, win animation and game until InitializeJackpot
        /// turns them on.
        /// </summary>
        void SetAwakeItems()
        {
            transform.localPosition = Vector3.zero;
            if (this.GetComponent<RectTransform>() != null)
            {
                this.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            disableIceBlockObject.SetActive(false);
            jackpotAnimation.SetActive(false);
            jackpotGame.SetActive(false);
        }

        /// <summary>
        /// EN maps to 0 and CN to 1; any other locale keeps 0, so English sprites are the fallback.
        /// Both Localization arrays need at least two entries.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            int index = 0;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    index = 0;
                    break;
                case LocaleCode.CN:
                    index = 1;
                    break;

            }

            // Set sprites
            locale.recordBar.GetComponent<SpriteRenderer>().sprite = locale.imageRecordBar[index];
            locale.gameTitle.GetComponent<SpriteRenderer>().sprite = locale.imageGameTitle[index];
        }


        #region Jackpot Game Function
        /// <summary>
        /// The selection needs a child named "Text". With a sprite name it also starts a rotation
        /// of 360 degrees every 2 seconds that setRepeat(-1) repeats indefinitely.
        /// </summary>
        void SetSelectionTextVisible(GameObject selectionObj, bool isVisible, string spriteName = null)
        {

            selectionObj.transform.Find("Text").gameObject.SetActive(isVisible);
            if (spriteName != null)
            {
                selectionObj.transform.Find("Text").gameObject.GetComponent<tk2dSprite>().SetSprite(spriteName);
                LeanTween.rotateAround(selectionObj.transform.Find("Text").gameObject, Vector3.forward, 360, 2f).setRepeat(-1);
            }
        }

        /// <summary>
        /// The handler is recreated and generated here, before any reveal calls PickOneFromTheGame
        /// on it; selectionClickedArray is sized to match selectionObjects.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType)
        {
            // Prepare object
            selectionClickedArray = new bool[selectionObjects.Length];
            disableAllBlockClick = false;
            isTriggerJackpotAnimation = false;
            clickCount = 0;
            disableIceBlockObject.SetActive(false);
            jackpotHandler = new JackpotHandler();
            jackpotHandler.Reset();
            jackpotHandler.GenerateGame(jackpotType, 12);

            foreach (GameObject selectionObj in selectionObjects)
            {
                selectionObj.GetComponent<tk2dSprite>().SetSprite(GetUnselectedSprite());
                SetSelectionTextVisible(selectionObj, false);
            }
            foreach (GameObject medalObj in statusProgressObjects)
            {
                ResetStatusSprite(medalObj);
            }
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            SoundManager.PlaySFX(jackpotIntroSfx, false, 0f, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            // Called with the parameter, so the fields assigned below are not yet needed by the
            // preparation.
            PrepareJackpotGame(jackpotType);

            SoundManager.Play(jackpotBgm, true, null);
            SoundManager.SetVolumeMusic(100);

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
        }

        /// <summary>
        /// onCompleteAction goes to the animation itself; the exit callback separately hides the
        /// game, restores default audio, passes jackpotWinAmount to UpdateTotalWinTxt and calls
        /// CleanUp.
        /// </summary>
        protected override void DoJackpotWinHandler()
        {
            JackpotWinAnimationZeus jw3Ctrl = jackpotAnimation.GetComponent<JackpotWinAnimationZeus>();
            jw3Ctrl.SetCallBackOnExit(() =>
            {
                Debug.Log("Run the call back on exit");
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                SM_AudioManager.Instance.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                CleanUp();
            });
            jw3Ctrl.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        /// <summary>
        /// With skipAnimation the sprite swaps at once and 0 is returned. Otherwise it fades to
        /// transparent over 0.5s, swaps the sprite in the callback, restores full opacity with zero
        /// duration, and returns 1.5 so callers know how long to wait.
        /// </summary>
        protected override float SetResultWithAnimation(GameObject gameObj, string spriteName, bool skipAnimation = false)
        {
            gameObj.SetActive(true);
            float delayTimeAfterReveal = 0;
            if (skipAnimation)
            {
                gameObj.GetComponent<tk2dSprite>().SetSprite(spriteName);
                return delayTimeAfterReveal;
            }
            spriteUtil.SetTransparency(gameObj.GetComponent<tk2dSprite>(), 0f, .5f, () =>
            {
                gameObj.GetComponent<tk2dSprite>().SetSprite(spriteName);
                spriteUtil.SetTransparency(gameObj.GetComponent<tk2dSprite>(), 1f, 0, null);
            });
            delayTimeAfterReveal = 1.5f;
            return delayTimeAfterReveal;
        }

        protected override void RevealASelection(int index)
        {
            // Ignores repeat clicks on the same object and every click once the limit is reached.
            if (selectionClickedArray[index] || disableAllBlockClick) return;

            selectionClickedArray[index] = true;
            clickCount++;
            // With totalClickNeeded of 3, the third click sets the flag but still plays out; a
            // fourth is rejected above.
            disableAllBlockClick = clickCount >= jackpotHandler.totalClickNeeded;

            SoundManager.PlaySFX(iceBreaksfx, false, 0f, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            selectionObjects[index].GetComponent<tk2dUITweenItem>().enabled = false;
            float delayTimeAfterReveal = 1.0f;

            // Spins the tile twice about Y over one second while the reveal below happens
            // mid-spin.
            LeanTween.rotateLocal(selectionObjects[index], new Vector3(0, 720, 0), delayTimeAfterReveal);

            ParticleSystem pSObject = Instantiate(particle);
            pSObject.transform.position = selectionObjects[index].transform.position;
            pSObject.Play();
            Debug.Log("particle burst duration" + pSObject.main.duration);
            // Each click creates its own particle instance, destroyed after one cycle of its main
            // duration.
            LeanTween.delayedCall(pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });

            // The tier must be 0 to 3 (grand, major, minor, mini) to index the sprite-name arrays.
            int type = jackpotHandler.PickOneFromTheGame();
            string revealSprite = GetFlippedSprite(type);

            // At 0.5s the tile starts its fade, which returns 1.5. The medal is delayed 1.0 and
            // RevealAProgressMedal returns 1.0 + 1.5 = 2.5, so verification waits 4.0s, about 4.5s
            // after the click.
            LeanTween.delayedCall(.5f, () =>
            {
                float delayTimePgAnimation = SetResultWithAnimation(selectionObjects[index], revealSprite);
                float delayTime = RevealAProgressMedal(type, delayTimePgAnimation - .5f);
                StartCoroutine(VerifyIfWinJackpotGame(delayTimePgAnimation + delayTime));
            });

            // At 1.0s the fade has swapped the tile sprite, so the spinning text overlay appears
            // on the revealed face.
            LeanTween.delayedCall(1.0f, () =>
            {
                SetSelectionTextVisible(selectionObjects[index], true, GetTextSprite(type));
            });
        }

        /// <summary>
        /// Medals are rows of three: grand 0–2, major 3–5, minor 6–8, mini 9–11. The tier counter
        /// is read, then incremented; e.g. a second major pick with major at 1 lights index 4 and
        /// leaves major at 2. The parameter is the picked tier, not the jackpotType field.
        /// </summary>
        protected override float RevealAProgressMedal(int jackpotType, float timeDelayToShowAMedal = 0)
        {
            SoundManager.PlaySFX(revealIceBlockSfx, false, 0f, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);


            GameObject targetMedal = null;
            string spriteName = "";
            switch (jackpotType)
            {
                case 0:
                    targetMedal = statusProgressObjects[jackpotHandler.grand++];
                    spriteName = GetStatusProgressSprite(0);
                    break;
                case 1:
                    targetMedal = statusProgressObjects[jackpotHandler.major + 3];
                    jackpotHandler.major++;
                    spriteName = GetStatusProgressSprite(1);
                    break;
                case 2:
                    targetMedal = statusProgressObjects[jackpotHandler.minor + 6];
                    jackpotHandler.minor++;
                    spriteName = GetStatusProgressSprite(2);
                    break;
                case 3:
                    targetMedal = statusProgressObjects[jackpotHandler.mini + 9];
                    jackpotHandler.mini++;
                    spriteName = GetStatusProgressSprite(3);
                    break;
            }
            // The medal needs an "Effect" child; it is kept at zero scale until the delay ends,
            // then pops to full size, spins 540 degrees over 0.5s and shrinks back to zero from
            // 0.25s on.
            GameObject effectObj = targetMedal.transform.Find("Effect").gameObject;
            effectObj.transform.localScale = Vector3.zero;
            LeanTween.delayedCall(timeDelayToShowAMedal, () =>
            {
                effectObj.transform.localScale = Vector3.one;
                LeanTween.rotateLocal(effectObj, new Vector3(0, 0, 540), .5f);
                LeanTween.scale(effectObj, Vector3.zero, .5f).setDelay(.25f);
                SetResultWithAnimation(targetMedal, spriteName);
            });
            // Adds the same fixed 1.5s that SetResultWithAnimation returns for an animated reveal.
            return timeDelayToShowAMedal + 1.5f;
        }

        /// <summary>
        /// Indexed by tier in the order grand, major, minor, mini, the same order GetFlippedSprite
        /// and GetTextSprite use.
        /// </summary>
        protected override string GetStatusProgressSprite(int index)
        {
            string[] spriteNames = new string[] {
            "resultbar_grand",
            "resultbar_major",
            "resultbar_minor",
            "resultbar_mini"
        };

            return spriteNames[index];
        }

        protected override string GetFlippedSprite(int index)
        {
            string[] spriteNames = new string[] {
            "game_grandwinning",
            "game_majorwinning",
            "game_minorwinning",
            "game_miniwinning"
        };
            return spriteNames[index];
        }

        protected string GetTextSprite(int index)
        {
            string[] spriteNames = new string[] {
            "game_grandwinninglight",
            "game_majorwinninglight",
            "game_minorwinninglight",
            "game_miniwinninglight"
        };
            return spriteNames[index];
        }

        protected override string GetUnselectedSprite()
        {
            return "game_fubao";
        }

        /// <summary>
        /// Medals are hidden rather than re-skinned; SetResultWithAnimation activates one again
        /// when it is revealed.
        /// </summary>
        protected override void ResetStatusSprite(GameObject medalObj)
        {
            medalObj.SetActive(false);
        }
        #endregion
        /// <summary>
        /// Sprite arrays are indexed by ChangeLanguage's language index; the target objects need a
        /// SpriteRenderer.
        /// </summary>
        [Serializable]
        public class Localization
        {

            // Images
            [Header("Sprites")]
            public Sprite[] imageRecordBar;
            public Sprite[] imageGameTitle;

            // Image objects
            [Header("Objects")]
            public GameObject recordBar;
            public GameObject gameTitle;

        }
    }
}
