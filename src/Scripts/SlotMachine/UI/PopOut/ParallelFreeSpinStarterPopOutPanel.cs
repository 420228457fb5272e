/*
 * Shows one of two child free-spin starter panels, chosen from the free-spin state passed at
 * setup, and hides it after a fixed wait when asked. ExecutePreActiveSetup picks the index, and
 * ExecuteActive activates that child; only index 0 receives the remaining spin count.
 * DoHideActivePopOutPanel fires the blank custom function once, then, after waitDuration,
 * deactivates the child and hides this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class ParallelFreeSpinStarterPopOutPanel : PopOutPanel
    {
        [SerializeField]
        private float waitDuration = 3f;
        /// <summary>
        /// -1 means no child chosen. Setup does not reset it, so if neither branch matches, the
        /// index from the previous activation is kept.
        /// </summary>
        private int currentHitPopoutIndex = -1;

        [SerializeField]
        private FreeSpinStarterPopOutPanel[] panelComponents;

        private int remainSpinCount;

        /// <summary>
        /// Guards the blank custom function so it fires at most once per activation. It is cleared
        /// again in setup and after hiding.
        /// </summary>
        private bool layoutSwitched;

        #region Public Methods

        public void DoHideActivePopOutPanel()
        {
            ExecuteSwitchLayout();
            StartCoroutine(DelayHidePanel(waitDuration));
        }
        #endregion



        #region Override Methods

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
            layoutSwitched = false;

            // parameters[0] must be a SlotDataController, or the cast throws. int.Parse throws if
            // the collected value is not integer text.
            SlotDataController controller = (SlotDataController)parameters[0];

            int fsCollected = int.Parse(controller.GetFreeSpinDataClone.freeSpinStateData["FSCollected"]);

            this.remainSpinCount = controller.remainingFreeSpinCount;

            // For example, a collected value of 5 selects child 1. A value of 3 with 8 spins
            // remaining selects child 0 and shows 8.
            if (fsCollected == 5)
            {
                currentHitPopoutIndex = 1;
            }
            else
            {
                if(remainSpinCount > -1)
                {
                    currentHitPopoutIndex = 0;
                }
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if(currentHitPopoutIndex != -1)
            {
                switch (currentHitPopoutIndex)
                {
                    case 0:
                        panelComponents[currentHitPopoutIndex].gameObject.SetActive(true);
                        panelComponents[currentHitPopoutIndex].Active();
                        panelComponents[currentHitPopoutIndex].SetupFreeSpinCountText(remainSpinCount);
                        break;
                    case 1:
                        panelComponents[currentHitPopoutIndex].gameObject.SetActive(true);
                        panelComponents[currentHitPopoutIndex].Active();
                        break;
                }
                
            }
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Deactivates the chosen child before hiding this panel, so a later activation starts with
        /// only the newly chosen child visible.
        /// </summary>
        private IEnumerator DelayHidePanel(float duration)
        {
            yield return new WaitForSeconds(duration);
            panelComponents[currentHitPopoutIndex].gameObject.SetActive(false);
            layoutSwitched = false;
            Hide();
        }

        private void ExecuteSwitchLayout()
        {
            if (layoutSwitched)
            {
                return;
            }
                
            FireBlankCustomFunction();
            layoutSwitched = true;
        }

        #endregion

    }
}
