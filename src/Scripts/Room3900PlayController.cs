namespace ValbeTia.SlotMachine.Controller
{
    using ValbeTia.SlotMachine.Sound;
    using UnityEngine;

    /// <summary>
    /// Room play controller that hides the win text on panel changes, scales the win counting time
    /// by amount, and restores the bgm when counting is cut short.
    /// </summary>
    public class Room3900PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton, minusBetUiButton;

        protected override void Start()
        {
            base.Start();
        }

        public override void ShowPanel(bool boolean)
        {
            // reset win coin text scale before activate panel, the text win has a pop effect during activate & deactivate process
            // this function will effect to hide the win coin text instead
            winTxtImg.transform.localScale = new Vector3(0, 0, 0);

            base.ShowPanel(boolean);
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
                float height = 0.215f;
                float width = 0.0f;

                // autoSpinOptions must have at least autoSpinValues.Length entries, or this throws
                // IndexOutOfRangeException.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    LeanTween.cancel(autoSpinOptions[i]);// cancel all tween make sure it direct stop fading, if it still tween then cancel it
                    float curHeight;
                    LeanTweenType easingEffect;
                    // This holds the state before the toggle. True collapses every option to y 0
                    // with easeInBack, and false spreads them upward with easeOutBack.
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

            // The flip stays after the loop because the branches read the state before the toggle.
            isOptionOpened = !isOptionOpened;
        }

        // we need fade bgm out, before playing coin collected sfx for big win
        protected override void PlayCoinCollectedSfx()
        {
            ((Room3900AudioManager)audioManager).PlayBGMFadeOut();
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
                // Free spin and auto spin modes always count for 2 s, whatever the win.
                return 2.0f;
            }
            else
            {
                // Each range includes its upper bound, so a win of 500 gets 1 s and 501 gets 2 s.
                // A totalWin of 0 or below matches no range and gets 15 s.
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
                    return 15.0f;
                }
            }
        }

        /// <summary>
        /// Brings the bgm back, because PlayCoinCollectedSfx faded it out, then lets the base
        /// cancel the tween with the given amount.
        /// </summary>
        protected override void CancelCoinTween(long amount)
        {
            // fade back the bgm
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);

            base.CancelCoinTween(amount);
        }
    }
}
