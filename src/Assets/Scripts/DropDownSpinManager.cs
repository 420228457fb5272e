/*
 * Runs a drop-down style of reel animation: instead of spinning reels, the symbol objects listed
 * in arrNumbersStyle fall out downwards and then fall back into their stored places.
 * StartReelAnimation clears them out one at a time, and the last tween snaps every symbol to the
 * top and sets inTop. StopReelAnimation or PrepareInstantStop then waits for inTop before dropping
 * each symbol back to its default height and ending the spin. A slot machine implementing
 * ICustomDropDown can take over both the clearing and the per-symbol drop-in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
	{
	public class DropDownSpinManager : SpinManager 
	{
		[FormerlySerializedAs("arrReels")]
        [SerializeField] private GameObject[] dropDownReelSymbols;
        /// <summary>
        /// Local positions captured in Start; ReelSymbolsFillup drops each symbol back to the y
        /// stored here.
        /// </summary>
        private Vector3[] dropDownReelSymbolsDefaultPosition;
		[SerializeField] private float positionMovementDelta = 4;

		private int[] arrNumbersTop = { 11, 6, 1, 12, 7, 2, 13, 8, 3, 14, 9, 4, 15, 10, 5 };
		private int[] arrNumbersLeft = { 1, 6, 11, 2, 7, 12, 3, 8, 13, 4, 9, 14, 5, 10, 15 };
		private int[] arrNumbersRight = { 5, 10, 15, 4, 9, 14, 3, 8, 13, 2, 7, 12, 1, 6, 11 };
		/// <summary>
		/// One-based indices giving the order in which symbols are cleared and dropped in: 11 to 15
		/// first, then 6 to 10, then 1 to 5.
		/// </summary>
		private int[] arrNumbersStyle = { 11, 12, 13, 14, 15, 6, 7, 8, 9, 10, 1, 2, 3, 4, 5 };

		private float buttonPosition;
		public bool inTop = false;

		public GameObject[] slotSymbols;

        protected override void Start()
        {
            base.Start();

            // Captured after base.Start, from the layout as placed in the scene, before any tween
            // has moved a symbol.
            dropDownReelSymbolsDefaultPosition = new Vector3[dropDownReelSymbols.Length];
            for (int i = 0; i < dropDownReelSymbols.Length; i++)
                dropDownReelSymbolsDefaultPosition[i] = dropDownReelSymbols[i].transform.localPosition;
		}

		public void StartSpinSelectedIcon()
		{
			ResetDisplay ();
			StartReelAnimation (Type.Spin);
		}

		public void MaximumBet()
		{
			// Ignored while a spin or result check is in progress; otherwise fixes the bet at 100
			// per line on 20 lines, recalculates the total and requests a spin.
			if (!inSpinning && !inChecking) 
			{
				slotdata.lineBet = 100;
				slotdata.totalLines = 20;
				CalTotalBet ();
				StartCoroutine (GetSpinInfo (Type.Spin));
			}
		}

		protected override IEnumerator StopReelAnimation()
		{
			yield return StartCoroutine (LoadViewInside (.1f));
		}

		public override void PrepareInstantStop(Type spinType)
		{
			inSpinning = false;
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
			SM_PlayControllerManager.DisableSpinButton ();
			// A zero wait drops symbols in with no gap between them, though it still waits for the
			// clear-out to reach the top first.
			StartCoroutine (LoadViewInside (0));
			StartCoroutine (OnReelStopped (spinType)); 
		}

		public override void SetIconSymbols (List<int> SymbolsList, bool isAutoSpin = false)
		{
            Debug.Log("this is autospin? " + isAutoSpin + "; All at top, symbol list size is: " + SymbolsList.Count);
            // Assigns SymbolsList entries by position, so the list needs at least as many entries
            // as slotSymbols.
            for (int counter = 0; counter < slotSymbols.Length; counter++)
				slotSymbols[counter].GetComponent<SlotIconManager> ().Icon = SymbolsList [counter];

			if (isAutoSpin && !inSpinning)
                ShowStopBtn();
		}

		public override void StartReelAnimation(Type spinType)
		{
			SM_TopUIBarManager.Instance.HideAllPopUp ();
			LoadViewOutside ();
		}

		protected override void StartReelWild301Animation()
		{
			for (int counter = 0; counter < slotSymbols.Length; counter++)
				slotSymbols [counter].GetComponent <SM_DropDownReelManager>().ShowFreeSpinWild();
		}

        protected virtual void ShowStopBtn()
        {
            SM_PlayControllerManager.ShowStopButton();
        }

		IEnumerator PressEffect (GameObject PressObject)
		{
			// Dims the pressed sprite to half brightness for 0.1 seconds, then restores full
			// white.
			PressObject.GetComponent <tk2dSprite> ().color = new Color (.5f, .5f, .5f, 1f);

			yield return new WaitForSeconds (.1f);

			PressObject.GetComponent <tk2dSprite> ().color = new Color (1f, 1f, 1f, 1f);
		}

		public void LoadViewOutside ()
		{
			StartCoroutine (ReelSymbolsClearUp (.1f));
			for (int counter = 0; counter < slotSymbols.Length; counter++)
				slotSymbols [counter].GetComponent<SlotIconManager> ().StopIcon ();
		}

		public IEnumerator LoadViewInside (float waitTime = 0)
		{
			// Polls once per frame until MoveToTop has run, so the drop-in does not start while
			// the clear-out tweens are still moving.
			while(!inTop)
				yield return true;
			StartCoroutine (ReelSymbolsFillup (waitTime));
		}

        private IEnumerator ReelSymbolsFillup(float waitTime)
        {

			float speed = SpinAnimationTime (true) / 2;
            float customWaitTime = waitTime;
            
            for (int counter = 0; counter < arrNumbersStyle.Length; counter++)
            {
                // The first symbol waits waitTime. After that, a custom drop-down sets the wait
                // before the next symbol from its own return value, while the default path keeps
                // waitTime; for example, 0.1s per symbol spreads fifteen symbols over 1.5s.
                yield return new WaitForSeconds(customWaitTime);
                int index = arrNumbersStyle[counter] - 1;
                var symbol = dropDownReelSymbols[arrNumbersStyle[counter] - 1];
                float defaultY = dropDownReelSymbolsDefaultPosition[index].y;
                bool isPlaySound = (arrNumbersStyle[counter] - 1) >= 0;

                if (currentSlotMachine is ICustomDropDown)
                {
                    customWaitTime = 0;
                    customWaitTime = ((ICustomDropDown)currentSlotMachine).DropInSymbol(symbol, arrNumbersStyle[counter], isPlaySound, defaultY);
                }
                else
                {
                    if (isPlaySound)
                    {
                        LeanTween.moveLocalY(symbol, defaultY, speed)
                            .setOnComplete
                            (() =>
                            {
                                SM_AudioManager.Instance.PlayStopReelSound(-1, 0, false, false);
                            });
                    }
                    else
                    {
                        LeanTween.moveLocalY(symbol, defaultY, speed);
                    }
                }
            }
	            // Waits one tween duration so the last symbol has landed before re-enabling the
	            // buttons and clearing inTop for the next spin.
	            yield return new WaitForSeconds (speed);
	            inSpinning = false;
	            SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
	            inTop = false;
	    }

        private IEnumerator ReelSymbolsClearUp(float waitTime)
        {
            float speed = SpinAnimationTime(true) / 2;

            if (currentSlotMachine is ICustomDropDown)
            {
                Debug.Log("<color=pink>Applying Custom Drop Down Effect.</color>");
                ((ICustomDropDown)currentSlotMachine).ClearingSymbols(dropDownReelSymbols, MoveToTop);
            }
            else
            {
                for (int counter = 0; counter < arrNumbersStyle.Length; counter++)
                {
                    yield return new WaitForSeconds(waitTime);
                    int index = arrNumbersStyle[counter] - 1;
                    var symbol = dropDownReelSymbols[index];


                    // Only the last symbol's tween calls MoveToTop. It finishes last because every
                    // tween has the same duration and it starts latest.
                    if(counter == arrNumbersStyle.Length - 1) LeanTween.moveLocalY(symbol, -2, speed).setOnComplete(MoveToTop);
                    else LeanTween.moveLocalY(symbol, -2, speed);

                }
            }
        }

		void MoveToTop()
		{
			for(int counter = 0; counter < arrNumbersStyle.Length; counter++)
			{
				Vector3 symbolPosition = this.transform.localPosition;
				GameObject symbol = dropDownReelSymbols[arrNumbersStyle [counter] - 1];
				// Sets a world-space y of 2 while keeping each symbol's own world x and z.
				symbolPosition.y = 2f;
				symbolPosition.x = symbol.transform.position.x;
				symbolPosition.z = symbol.transform.position.z;
				symbol.transform.position = symbolPosition;
			}
			// Signals LoadViewInside that the drop-in may start.
			inTop = true;
		}
    }
}
