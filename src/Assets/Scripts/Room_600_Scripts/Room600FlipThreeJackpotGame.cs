/*
 * Runs a pick-a-coin jackpot round, reusing its base class's fields and overriding setup, reveal
 * and win handling. InitializeJackpot resets the round through PrepareJackpotGame, which builds a
 * fresh JackpotHandler, and then shows the game. Each click in RevealASelection counts toward
 * jackpotHandler.totalClickNeeded, draws a type from the handler, flips the coin and lights the
 * next medal for that type, then starts VerifyIfWinJackpotGame once the chained delays have
 * passed. Types 0 to 3 index the parallel sprite arrays and the medal groups starting at 0, 3, 6
 * and 9.
 */
using UnityEngine;
using System;
namespace ValbeTia.SlotMachine.Game
{
    public class Room600FlipThreeJackpotGame : Room400FlipThreeJackpotGame
    {
        public AudioClip jackpotIntroSfx;
        /// <summary>
        /// Distinct coins picked this round; PrepareJackpotGame zeroes it, and reaching
        /// totalClickNeeded blocks further clicks.
        /// </summary>
        int clickCount;
        /// <summary>
        /// Snaps the panel to its parent's origin, and to its anchored origin when it has a
        /// RectTransform, then hides the overlay, win animation and game until InitializeJackpot
        /// shows them.
        /// </summary>
        protected override void Awake()
        {
            transform.localPosition = Vector3.zero;
            if (GetComponent<RectTransform>() != null)
            {
                GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            }
            disableIceBlockObject.SetActive(false);
            jackpotAnimation.SetActive(false);
            jackpotGame.SetActive(false);
        }

        /// <summary>
        /// Toggles the child named "Text". A null spriteName keeps the current sprite.
        /// </summary>
        void SetSelectionTextVisible(GameObject selectionObj, bool isVisible, string spriteName = null)
        {
            Transform textTransform = selectionObj.transform.Find("Text");
            textTransform.gameObject.SetActive(isVisible);
            if (spriteName != null)
                textTransform.gameObject.GetComponent<tk2dSprite>().SetSprite(spriteName);
        }

        protected override void PrepareJackpotGame(int jackpotType)
        {
            // A new array sized to the coins, so each coin can be picked once per round.
            selectionClickedArray = new bool[selectionObjects.Length];
            disableAllBlockClick = false;
            isTriggerJackpotAnimation = false;
            clickCount = 0;
            disableIceBlockObject.SetActive(false);
            // A new handler each round, so the medal counters start at zero. GenerateGame gets the
            // type and 12, and the handler then supplies totalClickNeeded and each
            // PickOneFromTheGame result.
            jackpotHandler = new JackpotHandler();
            jackpotHandler.Reset();
            jackpotHandler.GenerateGame(jackpotType, 12);
            // Every coin goes back to the unselected sprite with its text hidden, and every medal
            // is hidden.
            foreach (var selection in selectionObjects)
            {
                selection.GetComponent<tk2dSprite>().SetSprite(GetUnselectedSprite());
                SetSelectionTextVisible(selection, false);
            }
            foreach (var status in statusProgressObjects)
            {
                ResetStatusSprite(status);
            }
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            SoundManager.PlaySFX(jackpotIntroSfx);
            // The round is reset before the type, amount and callback fields are stored.
            PrepareJackpotGame(jackpotType);
            SoundManager.Play(jackpotBgm);
            SoundManager.SetVolumeMusic(100);
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
        }

        protected override void DoJackpotWinHandler()
        {
            JackpotWinAnimationZeus animScript = jackpotAnimation.GetComponent<JackpotWinAnimationZeus>();
            // The exit callback is registered before the animation starts. onCompleteAction is
            // passed to the animation separately.
            animScript.SetCallBackOnExit(() =>
            {
                Debug.Log("Run the call back on exit");
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);

                SM_AudioManager.Instance.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);

                CleanUp();

            });
            animScript.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }
        /// <summary>
        /// Fades the sprite out over 0.5s, swaps it, then snaps it back to opaque. Returns 1.5 as
        /// the wait callers add, or 0 when skipped with the sprite set at once.
        /// </summary>
        protected override float SetResultWithAnimation(GameObject gameObj, string spriteName, bool skipAnimation = false)
        {
            gameObj.SetActive(true);
            float delayTimeToReveal = 0f;
            if (skipAnimation)
            {
                gameObj.GetComponent<tk2dSprite>().SetSprite(spriteName);
                return delayTimeToReveal;
            }

            spriteUtil.SetTransparency(gameObj.GetComponent<tk2dSprite>(), 0f, 0.5f, () =>
                        {
                            gameObj.GetComponent<tk2dSprite>().SetSprite(spriteName);
                            spriteUtil.SetTransparency(gameObj.GetComponent<tk2dSprite>(), 1f, 0f);
                        }
                    );

            delayTimeToReveal = 1.5f;
            return delayTimeToReveal;
        }

        protected override void RevealASelection(int index)
        {
            // Ignores repeat clicks on the same coin and any click after the limit is reached.
            if (selectionClickedArray[index] || disableAllBlockClick)
                return;
            selectionClickedArray[index] = true;
            clickCount++;
            // For example, with totalClickNeeded at 3, the third click sets the flag and still
            // finishes its own reveal, and a fourth click is ignored.
            disableAllBlockClick = (clickCount >= jackpotHandler.totalClickNeeded);
            SoundManager.PlaySFX(iceBreaksfx);
            selectionObjects[index].GetComponent<tk2dUITweenItem>().enabled = false;
            float timeToRevealResult = 1f;
            LeanTween.rotateY(selectionObjects[index], 720f, timeToRevealResult);
            LeanTween.rotateX(selectionObjects[index], 720f, timeToRevealResult);

            // A burst at the coin, destroyed once its main duration has elapsed.
            ParticleSystem pSObject = Instantiate(particle);
            pSObject.transform.position = selectionObjects[index].transform.position;
            pSObject.Play();
            Debug.Log("particle burst duration" + pSObject.main.duration);
            LeanTween.delayedCall(pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });

            int type = jackpotHandler.PickOneFromTheGame();

            string revealSprite = GetFlippedSprite(type);

            // Timing: tile reveal returns 1.5, so the medal waits 1.5 - 0.5 = 1.0, and the medal
            // returns 1.0 + 1.5 = 2.5. The win check therefore waits 1.5 + 2.5 = 4.0s, which is
            // 4.5s after the click.
            LeanTween.delayedCall(0.5f, () =>
            {
                float isBlockRemoved = SetResultWithAnimation(selectionObjects[index], revealSprite);
                float delayTimeToReveal = RevealAProgressMedal(type, isBlockRemoved - 0.5f);
                StartCoroutine(VerifyIfWinJackpotGame(isBlockRemoved + delayTimeToReveal));
            });
        }



        /// <summary>
        /// The handler's per-type counter picks the next medal slot in that type's group and is
        /// advanced once per reveal. Returns the given delay plus the 1.5s medal reveal.
        /// </summary>
        protected override float RevealAProgressMedal(int jackpotType, float timeDelayToShowAMedal = 0f)
        {
            SoundManager.PlaySFX(revealIceBlockSfx);
            GameObject targetMedal = null;
            string spriteName = "";
            switch (jackpotType)
            {
                case 0:
                    targetMedal = statusProgressObjects[(jackpotHandler.grand ++)];
                    spriteName = GetStatusProgressSprite(0);
                    break;
                case 1:
                    targetMedal = statusProgressObjects[3 + (jackpotHandler.major)];
                    spriteName = GetStatusProgressSprite(1);
                    jackpotHandler.major++;
                    break;
                case 2:
                    targetMedal = statusProgressObjects[6 + (jackpotHandler.minor)];
                    spriteName = GetStatusProgressSprite(2);
                    jackpotHandler.minor++;
                    break;
                case 3:
                    targetMedal = statusProgressObjects[9+(jackpotHandler.mini)];
                    spriteName = GetStatusProgressSprite(3);
                    jackpotHandler.mini++;
                    break;
                default:
                    break;
            }
            // The effect stays at zero scale until the delay ends, then pops to full size, spins
            // 540 degrees over 0.5s and shrinks after 0.25s.
            GameObject effectObj = targetMedal.transform.Find("Effect").gameObject;
            effectObj.transform.localScale = Vector3.zero;
            LeanTween.delayedCall(timeDelayToShowAMedal, () =>
            {
                effectObj.transform.localScale = Vector3.one;
                LeanTween.rotateZ(effectObj, 540f, 0.5f);
                LeanTween.scale(effectObj, Vector3.zero, 0.5f).setDelay(0.25f);
                SetResultWithAnimation(targetMedal, spriteName);
            });
            return timeDelayToShowAMedal + 1.5f;
        }

        protected override string GetStatusProgressSprite(int index)
        {
            // Order matches jackpot types 0 to 3 as used in RevealAProgressMedal.
            string[] statusProgress = new string[] { "resultbarbgyellowcoin", "resultbarbggreencoin", "resultbarbgpurplecoin", "resultbarbgbluecoin" };
            return statusProgress[index];
        }

        protected override string GetFlippedSprite(int index)
        {
            string[] flippedSprites = new string[] { "coin-yellow", "coin-green", "coin-purple", "coin-blue" };
            return flippedSprites[index];
        }

        protected string GetTextSprite(int index)
        {
            // Same type order as the coin and medal sprite arrays.
            string[] textSprites = new string[] { "txt_grand_en", "txt_major_en", "txt_minor_en", "txt_mini_en" };
            return textSprites[index];
        }

        protected override string GetUnselectedSprite()
        {
            string unselectedSprites = "unselected-coin";
            return unselectedSprites;
        }

        protected override void ResetStatusSprite(GameObject medalObj)
        {
            // Hidden medals are turned back on by SetResultWithAnimation when revealed.
            medalObj.SetActive(false);
        }
    }
}
