/*
 * Extends PlayControllerManagerV4 for another room and adds room-specific bet multiplying and
 * audio. Start looks up a Room3800BetMultiplyManager and a Room3800AudioManager after the base
 * start-up. After that, max bet passes the last multiplier index to the first, and coin collection
 * fades the background music out through the second before the base sound plays. CoinLoopTime sets
 * how long the win count-up lasts, based on the game mode and the size of the win.
 */
namespace ValbeTia.SlotMachine.Controller
{
    using ValbeTia.SlotMachine.Sound;
    using UnityEngine;

    public class Room3800PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Sprites swapped by ChangeBetButton; both must be assigned in the scene.
        /// </summary>
        public tk2dUIItem addBetUiButton, minusBetUiButton;

        /// <summary>
        /// Set in Start with FindObjectOfType, which returns null when no such object is active;
        /// MaxBetExtraFeature uses it without a check.
        /// </summary>
        private Room3800BetMultiplyManager betManager3800;
        /// <summary>
        /// Set by the same kind of lookup; PlayCoinCollectedSfx calls it without a null check.
        /// </summary>
        private Room3800AudioManager audioManager3800;

        protected override void Start()
        {
            base.Start();

            // The lookups come after base.Start, so the base setup finishes first.
            betManager3800 = FindObjectOfType<Room3800BetMultiplyManager>();
            audioManager3800 = FindObjectOfType<Room3800AudioManager>();
        }

        protected override void ToggleAutoSpinSelection()
        {

            // play pressing effect first, since we gotta send it through coroutine then just return from this function
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX(); // play sfx first, no need to wait for effect is done

            //			If have the auto spin holder
            if (useHolderToMove)
            {
                if (autoSpinCo == null)
                {
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                else
                {
                    StopCoroutine(autoSpinCo);
                }
            }
            else
            {
                // Offset of the first option when the list opens; option i goes to
                // optionButtonHeight * i + 0.215.
                float height = 0.215f;
                float width = 0.0f;

                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first lets a quick second press reverse a list that is still
                    // moving.
                    LeanTween.cancel(autoSpinOptions[i]);// cancel all tween make sure it direct stop fading, if it still tween then cancel it
                    float curHeight;
                    LeanTweenType easingEffect;
                    if (isOptionOpened)
                    {
                        curHeight = 0;
                        easingEffect = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        if (i > 0)
                        {
                            curHeight = optionButtonHeight * i + height;
                        }
                        else
                        {
                            curHeight = height;
                        }

                        easingEffect = LeanTweenType.easeOutBack;
                    }

                    Vector3 targetPosition = new Vector3(width, curHeight, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], targetPosition, 0.5f).setEase(easingEffect);
                }
            }

            // Flipped after the tweens are queued, so the branch above saw the state from before
            // this press.
            isOptionOpened = !isOptionOpened;
        }

        protected override void MaxBetExtraFeature()
        {
            // Passes the last index of multiplyAmount, so with four entries the call is
            // GameMultiply(3).
            betManager3800.GameMultiply(currentSlotMachine.customOption.multiplyAmount.Length - 1);
        }

        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet)
            {
                if (pressDown)
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+_down");
                else
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+");
            }
            else
            {
                if (pressDown)
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                else
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
            }

        }

        // we need fade bgm out, before playing coin collected sfx for big win
        protected override void PlayCoinCollectedSfx()
        {
            // The fade starts before the base call, so it is already under way when the collected
            // sound begins.
            audioManager3800.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

        // / this function return the time in second which will determine how long should counting win will elapse
        public override float CoinLoopTime()
        {
            // base on normal typeSpin:
            // 0-100 = 0.5s
            // 100-500 = 1s
            // 500-1000 = 2s
            // 1k-5k = 4s
            // 5k-50k = 7s
            // 50k-100k = 10s
            // 100k+ = 15s

            if (
                spinManager.currentMode == SlotMachineCore.GameMode.FREE ||
                spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE ||
                spinManager.slotdata.freeSpinTotalCount > 0 ||
                spinManager.IsAutoSpinAvailable()
            )
            {
                // Free spins, the free-spin start, any remaining free spin count or an available
                // auto spin all give a fixed 2 s, whatever the amount.
                return 2.0f;
            }
            else
            {
                // Each range includes its upper bound: a win of 100 takes 0.5 s, 101 takes 1 s and
                // 750 takes 2 s.
                if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
                {
                    return 0.5f;
                }
                else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
                {
                    return 1.0f;
                }
                else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
                {
                    return 2.0f;
                }
                else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
                {
                    return 4.0f;
                }
                else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
                {
                    return 7.0f;
                }
                else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
                {
                    return 10.0f;
                }
                else
                {
                    // Reached for wins above 100000, and also for a win of 0 or less, because the
                    // first range needs more than 0.
                    return 15.0f;
                }
            }
        }
    }
}
