/*
 * Customizes the shared play panel controller for this room. It caches a room-specific audio
 * manager at wake-up and animates the auto-spin option list and the panel with LeanTween. It also
 * picks how long the coin count-up runs from the game mode and the size of the win. The
 * coin-cancel and coin-collected hooks fade the BGM first and then hand control back to the base
 * class, which still does the coin work itself.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using I2.Loc;
using tk2dHelper;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3400PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Looked up once in Awake, before base.Awake runs. PlayCoinCollectedSfx dereferences it
        /// without a null check, so a Room3400AudioManager has to exist in the scene.
        /// </summary>
        Room3400AudioManager audioManager3400;

        protected override void Awake()
        {
            audioManager3400 = FindObjectOfType<Room3400AudioManager>();

            base.Awake();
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
                // Local Y of the first option when the list opens. This local hides the inherited
                // defaultPositionY only inside this method; ShowPanel uses the inherited member.
                float defaultPositionY = 0.315f;
                float posX = 0;
                float posY = 0;
                LeanTweenType easeType = LeanTweenType.notUsed;

                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancels any move still running on this option, so a quick second tap
                    // restarts from the current position instead of stacking tweens.
                    LeanTween.cancel(autoSpinOptions[i]);

                    if (isOptionOpened)
                    {
                        posY = 0;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // Opening stacks option i at optionButtonHeight * i + 0.315. With a height
                        // of 0.5, options 0, 1 and 2 land at 0.315, 0.815 and 1.315. Closing
                        // collapses every option to Y 0.
                        posY = (i > 0) ? optionButtonHeight * i + defaultPositionY : defaultPositionY;
                        easeType = LeanTweenType.easeOutBack;
                    }

                    Vector3 targetPosition = new Vector3(posX, posY, 0);
                    LeanTween
                        .moveLocal(autoSpinOptions[i], targetPosition, 0.5f)
                        .setEase(easeType);
                }
            }

            // Flipped only after the loop, so every option above reads the state from before this
            // tap.
            isOptionOpened = !isOptionOpened;
        }

        public override void ShowPanel(bool boolean)
        {
            SetCurrentActivePanelController(this, boolean);

            float duration = 0.5f;
            // Stops a half-finished show or hide, so two moves never compete for the panel's Y.
            LeanTween.cancel(this.gameObject);
            // Shown means sliding to the inherited resting Y and switching blockingObject off.
            // Hidden means sliding to -3 and switching it on.
            if (boolean)
            {
                LeanTween.moveLocalY(this.gameObject, defaultPositionY, duration)
                    .setEase(LeanTweenType.easeOutBack);
                blockingObject.SetActive(false);
            }
            else
            {
                LeanTween.moveLocalY(this.gameObject, -3f, duration)
                    .setEase(LeanTweenType.easeInBack);
                blockingObject.SetActive(true);
            }
        }

        protected override void CancelCoinTween(long amount)
        {
           
            // Fades the win BGM before the base class cancels the count-up.
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);

            base.CancelCoinTween(amount);
        }

        public override float CoinLoopTime()
        {
            // Free spins, pending free spins and auto-spin all use a fixed 2 seconds, whatever the
            // win size.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2f;
            }

            // Otherwise the time grows with totalWin in bands. A win of 300 falls in the 100–500
            // band and gets 1 second, and 20000 gets 7 seconds. A win of 0 or anything above
            // 100000 falls through to 15.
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

        protected override void PlayCoinCollectedSfx()
        {
            // Fades out the room BGM just before the shared coin-collected sound plays.
            audioManager3400.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }
    }
}
