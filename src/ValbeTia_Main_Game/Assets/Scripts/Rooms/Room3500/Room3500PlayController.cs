/*
 * Adapts the shared play panel controller for this room. It animates the auto-spin option list
 * with LeanTween, fades the BGM before the coin-collected sound, and chooses the coin count-up
 * time from the game mode and the size of the win. ShowPanel hides the win text image by scaling
 * it to zero before the base class moves the panel. The room audio manager is found only after
 * base.Start, so nothing that needs it may run before Start.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using I2.Loc;
using tk2dHelper;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3500PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        /// <summary>
        /// Set in Start after base.Start. PlayCoinCollectedSfx uses it without a null check, so a
        /// Room3500AudioManager has to be in the scene.
        /// </summary>
        Room3500AudioManager audioManager3500;

        protected override void Start()
        {
            base.Start();

            audioManager3500 = FindObjectOfType<Room3500AudioManager>();
        }

        public override void ShowPanel(bool boolean)
        {
            // Collapses the win text image to zero scale on every show or hide, before the base
            // class animates the panel.
            winTxtImg.transform.localScale = new Vector3(0, 0, 0);
            base.ShowPanel(boolean);
        }

        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));

            PlayAutoSpinButtonSFX();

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
                // The open list starts at 0.215. With a height of 0.5, options sit at 0.215, 0.715
                // and 1.215.
                float defaultPositionY = 0.215f;
                float posX = 0;
                float posY = 0;
                LeanTweenType easeType = LeanTweenType.notUsed;

                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancels a running move on this option, so repeated taps do not stack tweens.
                    LeanTween.cancel(autoSpinOptions[i]);

                    if (isOptionOpened)
                    {
                        posY = 0;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        posY = (i > 0) ? optionButtonHeight * i + defaultPositionY : defaultPositionY;
                        easeType = LeanTweenType.easeOutBack;
                    }

                    Vector3 targetPosition = new Vector3(posX, posY, 0);
                    LeanTween
                        .moveLocal(autoSpinOptions[i], targetPosition, 0.5f)
                        .setEase(easeType);
                }
            }

            // Flipped after the loop, so the loop used the state from before this tap.
            isOptionOpened = !isOptionOpened;
        }

        protected override void PlayCoinCollectedSfx()
        {
            // Fades out the room BGM before the shared collected sound plays.
            audioManager3500.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

        public override float CoinLoopTime()
        {
            // Any free-spin state or auto-spin gets a fixed 2 seconds.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2f;
            }

            // Otherwise the time follows bands of totalWin. A win of 800 gets 2 seconds and 60000
            // gets 10. A win of 0 or anything over 100000 gets 15.
            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
                return 0.5f;

            if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
                return 1f;

            if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
                return 2f;

            if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
                return 4f;

            if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
                return 7f;

            if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
                return 10f;

            return 15f;
        }
    }
}
