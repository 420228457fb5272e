/*
 * Extends the base reel spin manager with jackpot handling, a list of winning symbols, restoring
 * the reels from the last result at login, and free-spin sequencing. Server spin JSON goes through
 * ProcessServerSpinData, which stores the jackpot type and amount in fields and in slotdata before
 * the base class handles the rest. ResultPresentation then either hands control to the static
 * jackpot event or shows the wins, dims losing icons and may raise a big win; both paths end in
 * OnFinishPlayWinLineAnimation. At login, ProcessLoginLastResult fills masterSymbolsList and
 * SetLastSpinResult puts those symbols on the reels. ResetSpinStatus clears the jackpot type, the
 * winning symbols and the dim overlay between spins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class ReelSpinManagerV2 : ReelSpinManager
    {
        /// <summary>
        /// Listeners get the jackpot type, the amount and a callback; DoJackpotTriggerEvent passes
        /// OnFinishPlayWinLineAnimation, so the result flow only goes on once the listener invokes
        /// that callback.
        /// </summary>
        public delegate void JackpotTriggerAction(int _jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null);
        /// <summary>
        /// Static, so subscribers are shared by every instance; ResultPresentation takes the
        /// jackpot path only when at least one handler is attached.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEvent;

        [Header("FreeSpin")]
        public GameObject fadeBackground;
        public GameObject normalBackground;
        public GameObject freeSpinBackground;
        public GameObject extraFreeSpin;
        public GameObject textExtraFreeSpin;
        public GameObject titleFreeSpins;
        /// <summary>
        /// Overlay that DimNotWinningIcon turns on; Awake and ResetSpinStatus turn it off, and
        /// every use checks for null so the field may be left unassigned.
        /// </summary>
        public GameObject fadeLoseIconBg;
        /// <summary>
        /// Server Jackpot.Amount truncated from double to long, e.g. 1234.9 becomes 1234;
        /// DispatchUpdateDisplayEvent subtracts it from the win shown.
        /// </summary>
        private long jackpotAmount;
        /// <summary>
        /// Stays -1 until a spin or jackpot payload is parsed, and ResetSpinStatus sets it back to
        /// -1.
        /// </summary>
        protected int jackpotType = -1;
        /// <summary>
        /// Filled by ProcessWinSymbols, which only appends, so entries pile up across calls until
        /// ResetSpinStatus clears them; ResultPresentation and PlayWinSymbolAnimation read it.
        /// </summary>
        protected List<ValbeTia.SlotMachine.Model.WinningSymbol> winningSymbolsList = new List<ValbeTia.SlotMachine.Model.WinningSymbol>();
        /// <summary>
        /// Kept so StopWinSymbolAnimation can cancel a running sequence before a new one starts.
        /// </summary>
        protected Coroutine playWinSymbolCo;

        /// <summary>
        /// Hides the overlay and gives each reel that has a ReelManagerV3 its index in
        /// slotReelsObject as its reel number; reels without that component are skipped. Base Awake
        /// runs only after this.
        /// </summary>
        protected override void Awake()
        {
            if (fadeLoseIconBg != null)
            {
                fadeLoseIconBg.SetActive(false);
            }

            for (int i = 0; i < slotReelsObject.Length; i ++)
            {
                if(slotReelsObject[i].GetComponent<ReelManagerV3>() != null)
                {
                     slotReelsObject[i].GetComponent<ReelManagerV3>().AssignReelNumber(i);
                }
            }

            base.Awake();
        }

        /// <summary>
        /// Parses nothing unless totalCoinsWin is positive; then it zeroes totalWinOfAKind and adds
        /// one WinningSymbol per entry, e.g. {"Symbol":4,"Pos":[...],"CoinsWin":50} becomes
        /// WinningSymbol(4, pos, 50.0).
        /// </summary>
        protected virtual void ProcessWinSymbols(string jsonData)
        {
            var jSymbols = SimpleJSON.JSON.Parse (jsonData) ["WinningSymbols"].AsArray;
            if (totalCoinsWin > 0)
            {
                totalWinOfAKind = 0;
                foreach (SimpleJSON.JSONNode symbols in jSymbols) 		
                {
                    int symbol = symbols["Symbol"].AsInt;
                    SimpleJSON.JSONArray pos = symbols["Pos"].AsArray;
                    double coinsWin = symbols["CoinsWin"].AsDouble;
                    winningSymbolsList.Add(new ValbeTia.SlotMachine.Model.WinningSymbol(symbol, pos, coinsWin));
                }
            }
        }

        public override GameObject FadeBackground()
        {
            return fadeBackground;
        }

        public override GameObject NormalBackground()
        {
            return normalBackground;
        }

        public override GameObject FreeSpinBackground()
        {
            return freeSpinBackground;
        }

        public override GameObject ExtraFreeSpinContent()
        {
            return extraFreeSpin;
        }

        public override GameObject TextExtraFreeSpin()
        {
            return textExtraFreeSpin;
        }

        public override GameObject TitleFreeSpins()
        {
            return titleFreeSpins;
        }

        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            StopWinLineAnimation();
            winningSymbolsList.Clear();

            if (fadeLoseIconBg != null)
            {
                fadeLoseIconBg.SetActive(false);
            }
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Ignores waitTime and uses the clip length minus REEL_WAIT_TIME, e.g. a 2.5 s clip with
        /// REEL_WAIT_TIME 0.5 gives 2.0.
        /// </summary>
        protected override float DefineReelWaitTime(float waitTime, AudioClip clip)
        {
            return (clip.length * 1.0f) - REEL_WAIT_TIME;
        }

        /// <summary>
        /// Coroutine helper that runs nextAction, if one is given, after timer seconds.
        /// </summary>
        protected IEnumerator OnCompleteAction (float timer, System.Action nextAction = null)
        {
            yield return new WaitForSeconds (timer);
            if (nextAction != null)
            {
                nextAction.Invoke ();
            }
        }

        public virtual void ProcessLoginLastResult(string jsonData)
        {
            LogBeautifiedResultFor(jsonData, "LastSpinResult");

            // Both counters restart so they reflect only the restored reels; SpecialEventChecking
            // later compares them to 3.
            totalFreeSpinIconCount = 0;
            totalBonusCount = 0;
            SimpleJSON.JSONNode jsonParse = SimpleJSON.JSON.Parse(jsonData);
            // If LastSpinResult is missing or empty, the JSON from the initial symbols presenter
            // is used instead, and nothing is restored when that is empty too.
            if (jsonParse["LastSpinResult"] == null || jsonParse["LastSpinResult"].Count == 0)
            {
                Debug.Log("nothing to process for login lastSpinResult");
                jsonData = currentSlotMachine.initialSymbolsPresenter.GetLastSpinResultJson();
                Debug.Log("json: " + jsonData);
                if(string.IsNullOrEmpty(jsonData))
                {
                    return;
                }

                jsonParse = SimpleJSON.JSON.Parse(jsonData);
                Debug.Log("Oh! we have pre-defined initial symbols on reel to apply!");
            }

            var reelNumber = 0;
            // Each entry replaces one reel's list, e.g. {"Reel":1,"Symbols":[2,5,3]} puts three
            // symbols on reel 1 and adds one to the free-spin icon count and one to the bonus
            // count. Reel must be a valid index into masterSymbolsList.
            foreach (var o in jsonParse["LastSpinResult"].AsArray)
            {
                SimpleJSON.JSONNode json = (SimpleJSON.JSONNode)o;
                reelNumber = json["Reel"].AsInt;
                var jSymbols = json["Symbols"].AsArray;

                List<SpinManager.SymbolData> symbolDataOnReel = new List<SpinManager.SymbolData>();
                for (int row = 0; row < jSymbols.Count; row++)
                {
                    SpinManager.SymbolData symbolData = new SpinManager.SymbolData();
                    int symbols = jSymbols[row].AsInt;
                    if (symbols == 3) totalBonusCount++;
                    if (symbols == 2) totalFreeSpinIconCount++;
                    // Counting uses the raw server value; only the stored symbol goes through
                    // PreprocessedSymbolValue.
                    symbolData.symbol = PreprocessedSymbolValue(symbols);
                    symbolDataOnReel.Add(symbolData);
                }

                masterSymbolsList[reelNumber] = symbolDataOnReel;
            }

            // Input stays disabled when the restored session is in free-spin or bonus mode.
            if (currentMode == (int)SpinManager.Type.FreeSpin)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }
            else if (currentMode == (int)SpinManager.Type.BonusGame)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            Debug.Log("Setting the last spin result..");
            SetLastSpinResult();
        }

        /// <summary>
        /// Returns the value unchanged; subclasses can override it to remap server symbol values.
        /// </summary>
        protected virtual int PreprocessedSymbolValue(int value)
        {
            return value;
        }

        /// <summary>
        /// Flattens masterSymbolsList row by row, so with 5 columns row 1 column 2 lands at index
        /// 1*5+2 = 7. Each column needs at least Rows() entries. After SetIconSymbols, every reel
        /// applies its queued icons; each reel object must carry a ReelManager.
        /// </summary>
        protected virtual void SetLastSpinResult()
        {
            List<int> jIconList = new List<int>();

            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                for (var j = 0; j < currentSlotMachine.Cols(); j++)
                {
                    jIconList.Add(masterSymbolsList[j][row].symbol);
                }
            }

            SetIconSymbols(jIconList, false);

            for (var j = 0; j < currentSlotMachine.Cols(); j++)
            {
                slotReelsObject[j].GetComponent<ReelManager>().SetAllIconsFromTheQueue();
            }
        }

        /// <summary>
        /// Jackpot fields are set before base processing, so slotdata already holds them while the
        /// base class handles the spin.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            SimpleJSON.JSONNode jsonParse = SimpleJSON.JSON.Parse(rawJsonData);
            jackpotAmount = 0;
            jackpotType = jsonParse["Jackpot"]["Type"].AsInt;
            jackpotAmount = (long)jsonParse["Jackpot"]["Amount"].AsDouble;
            slotdata.jackpotType = jackpotType;
            slotdata.jackpotAmount = jackpotAmount;
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Same jackpot parsing as ProcessServerSpinData, but the base class is not called.
        /// </summary>
        protected void ProcessJackpotData(string rawJsonData)
        {
            SimpleJSON.JSONNode jsonParse = SimpleJSON.JSON.Parse(rawJsonData);
            jackpotAmount = 0;
            jackpotType = jsonParse["Jackpot"]["Type"].AsInt;
            jackpotAmount = (long)jsonParse["Jackpot"]["Amount"].AsDouble;
            slotdata.jackpotType = jackpotType;
            slotdata.jackpotAmount = jackpotAmount;
        }

        /// <summary>
        /// Base login handling runs first, then the reels are restored from the same payload.
        /// </summary>
        protected override void ProcessServerLoginData(string rawJsonData)
        {
            base.ProcessServerLoginData(rawJsonData);
            ProcessLoginLastResult(rawJsonData);
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            Debug.Log("jackpot type: " + jackpotType);

            // All three must hold: a subscriber, a jackpot type other than NONE and a positive
            // amount. Otherwise even a jackpot result goes through the normal win display.
            if (OnTriggerJackpotEvent != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else
            {
                if (totalCoinsWin > 0L)
                {
                    Debug.Log("<color=orange>there is a WinLine v(^_^) </color>");
                    // A five-of-a-kind entry sets slotdata.totalWinOfAKind to 5; the value is not
                    // reset here when none is found.
                    for (int i = 0; i < winningSymbolsList.Count; i ++)
                    {
                        if (winningSymbolsList[i].TotalWinOfAKind == 5)
                        {
                            slotdata.totalWinOfAKind = 5;
                        }
                    }
                    
                    Debug.Log("total win of kind: " + slotdata.totalWinOfAKind);
                    var animationTime = ShowAllWins();
                    currentAudioCore.WinLineSfx();
                    currentSlotMachine.playController.UpdateTotalWinTxt(totalCoinsWin);
                    DimNotWinningIcon();
                    float waitTime = currentSlotMachine.WinlineWaitTime(currentMode, slotdata.multiplier) + animationTime;
                    waitTime = 0;
                    Debug.Log("<color=red>WT:" + waitTime + "</color>");
                    yield return new WaitForSeconds(waitTime);
                    // inBigWin and slotdata.totalWin are set before the big-win event is raised,
                    // so its listeners can read them.
                    if (IsBigWin(currentMode, totalCoinsWin))
                    {
                        Debug.Log("BIG WIN");
                        inBigWin = true;
                        slotdata.totalWin = totalCoinsWin;
                        SlotMachineEvent.DoBigWinEvent(true);
                        currentSlotMachine.ShowBigWin();
                    }
                    // Only a normal spin with no respin and no auto spin plays the win-line
                    // animation and waits for its callback; every other case finishes at once so
                    // the next spin can go ahead.
                    if (spinType == SpinManager.Type.Normal && reSpin <= 0 && IsAutoSpinAvailable() == false)
                    {
                        // The spin button comes back only in normal mode with no free spins
                        // pending.
                        if (currentMode == (int)SpinManager.Type.Normal
                        && slotdata.freeSpinTotalCount == 0)
                        {
                            SM_PlayControllerManager.ShowSpinButton(0.1f);
                        }
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
        }
        /// <summary>
        /// Plays the winning symbol animation asynchronously over symbolAnimationTime
        /// </summary>
        protected virtual void PlayWinSymbolAnimation(float symbolAnimationTime)
        {
            // Stops any earlier sequence first, so only one winning-symbol coroutine runs at a
            // time.
            StopWinSymbolAnimation();
            playWinSymbolCo = StartCoroutine(reelsLineManager.ShowWinningSymbolsBySequence(symbolAnimationTime, winningSymbolsList));
        }

        protected virtual void StopWinSymbolAnimation()
        {
            if(playWinSymbolCo != null)
            {
                StopCoroutine(playWinSymbolCo);
            }
        }

        protected virtual void DimNotWinningIcon()
        {
            Debug.Log("running ReelSpinManagerV2 - DimNotWinningIcon");
            if (fadeLoseIconBg != null)
            {
                fadeLoseIconBg.SetActive(true);
            }
        }

        /// <summary>
        /// Records the spin type, refreshes the free-spin display during free spins, and disables
        /// input while free spins are pending. Three or more bonus icons (value 3) start the bonus
        /// animation and three or more free-spin icons (value 2) start the free-spin hook.
        /// </summary>
        protected virtual void SpecialEventChecking(SpinManager.Type spinType)
        {
            currentSpinType = spinType;
            if (spinType == SpinManager.Type.FreeSpin) 
            {
                SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
            }
            if (slotdata.freeSpinTotalCount > 0) 
            {
                SlotMachineEvent.DoInputDisabled (true);
            }

            if (addFreeSpins > 0)
            {
                Debug.Log("add free spin???");
                PlayExtraFreeSpinIconAnimation();
            }
			
            Debug.Log("totalBonusIcon " + totalBonusCount);
            if (totalBonusCount >= 3)
            {
                SlotMachineEvent.DoInputDisabled (true);
                DoBonusIconAnimation();
            }
			
            if (totalFreeSpinIconCount >= 3)
            {
                DoFreeSpinIconAnimation();
            }
        }

        /// <summary>
        /// Animates bonus icons, which the login and spin counts identify by symbol value 3.
        /// </summary>
        protected virtual void DoBonusIconAnimation()
        {
            PlaySpecialIcon (3.ToString());
        }

        /// <summary>
        /// Empty hook that subclasses override to animate free-spin icons.
        /// </summary>
        protected virtual void DoFreeSpinIconAnimation()
        {

        }

        /// <summary>
        /// Checks every row of every reel and matches icons whose Icon text starts with iconNumber,
        /// so any name with that prefix matches. Each match moves to z -0.6 and plays the clip
        /// named iconNumber plus "-Animate", e.g. "3-Animate".
        /// </summary>
        protected void PlaySpecialIcon(string iconNumber)
        {

            for (var j = 0; j < slotReelsObject.Length; j++)
            {
                for (var i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    var iconObj = slotReelsObject[j].GetComponent<ReelManager>().GetSlotIconManagerOnRow(i);
                    if (iconObj.Icon.ToString().StartsWith(iconNumber)) 
                    {
                        iconObj.transform.localPosition = new Vector3 (iconObj.transform.localPosition.x, iconObj.transform.localPosition.y, -0.6f);
                        iconObj.GetSpriteAnimator ().Play ((iconNumber) + "-Animate");
                    }
                }
            }

        }

        /// <summary>
        /// Empty hook, called by SpecialEventChecking when addFreeSpins is positive.
        /// </summary>
        protected virtual void PlayExtraFreeSpinIconAnimation()
        {
        }

		#region Integrate
		/// <summary>
		/// Sets the free-spin controls to spinning state (stop shown, spin and free-spin buttons
		/// hidden) before requesting the next free-spin result.
		/// </summary>
		public override void StartFreeSpinInfo()
		{
            currentSlotMachine.freeSpinPlayController.FreeSpinButton(false);
            currentSlotMachine.freeSpinPlayController.ShowStopBtn(true);
            currentSlotMachine.freeSpinPlayController.ShowSpinButton(false);

            StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));		
		}

		/// <summary>
		/// Reports FreeSpinRemains minus one, then requests another free spin for any nonzero
		/// remainingFreeSpin, negative ones included. At zero it leaves free-spin mode, brings the
		/// spin button back after REEL_WAIT_TIME, shows the free-spin popup and enables input.
		/// </summary>
		public override void ContinueNextFreeSpin()
		{
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));	
                return;
            }
            if (remainingFreeSpin == 0)
            {
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;

                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                
                StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
                SlotMachineEvent.DoInputDisabled (false);
            }
		}

        /// <summary>
        /// Clears the spinning flag, then hands over to ContinueNextFreeSpin.
        /// </summary>
        protected override void PrepareNextFreeSpin()
        {
            inSpinning = false;
            Debug.Log("FreeSpinInfoIntergration");
            ContinueNextFreeSpin();
        }

        /// <summary>
        /// The accumulated win is zeroed and the coin text size reset before the base exits
        /// free-spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
		{
            totalCoinsWin = 0;
            currentSlotMachine.playController.ResetCoinTxtSize();
            base.ExitFreeSpinMode();
		}

        /// <summary>
        /// LeanTween delays the free-spin coin clearing by 0.5 s.
        /// </summary>
        protected override void CleanFreeSpinCoinWin()
        {
            LeanTween.delayedCall(0.5f, SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin);
        }

        /// <summary>
        /// Base display reset runs 0.5 s later through LeanTween.
        /// </summary>
        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, base.ResetDisplay);
        }

        /// <summary>
        /// Subtracts the jackpot only for the dispatch and then restores the total, e.g. totalWin
        /// 5000 with jackpot 3000 is shown as 2000 and then set back to 5000.
        /// </summary>
        public override void DispatchUpdateDisplayEvent()
        {
            var _slotData = slotdata.CopyFromDataManager(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance);
            long totalWin = _slotData.totalWin; // the data filled is slotdata itself: the jackpot comes out of the win shown only
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                _slotData.totalWin -= jackpotAmount;
            }
            SlotMachineEvent.DoUpdateDisplay(_slotData);
            _slotData.totalWin = totalWin;
        }

        /// <summary>
        /// Invokes the event with no null check, so it must only run after a subscriber is
        /// confirmed, as ResultPresentation does.
        /// </summary>
        protected virtual void DoJackpotTriggerEvent()
        {
            OnTriggerJackpotEvent(jackpotType, jackpotAmount, OnFinishPlayWinLineAnimation);
        }

        /// <summary>
        /// Re-enables the free-spin button, then runs the base handling. When a jackpot was paid it
        /// calls the base DispatchUpdateDisplayEvent, not the override, so the jackpot is not taken
        /// off the total it shows.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();
            base.OnFinishPlayWinLineAnimation();

            // try dispatch update to display the balance.....
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                // i need to update balance to ensure that difference.....
                base.DispatchUpdateDisplayEvent();
            }
        }

        /// <summary>
        /// The button is shown only in free-spin mode with free spins still counted.
        /// </summary>
        protected virtual void EnableFreeSpinButton()
        {
            if(slotdata.freeSpinTotalCount > 0 && currentMode == (int)SpinManager.Type.FreeSpin)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Waits 0.8 s and then calls the base ResetDisplay directly, skipping the override's extra
        /// 0.5 s delay.
        /// </summary>
        protected virtual IEnumerator CleanPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.8f);
            base.ResetDisplay();
        }

        /// <summary>
        /// Waits 0.5 s, then clears the free-spin coin win.
        /// </summary>
        protected virtual IEnumerator CleanFreeSpinPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.5f);
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            // this are when we speedup the clean process
            // in order to reduce ambiguity when we're on speedMode, let's update again
            if(SM_FreeSpinControllerManager.Instance != null)
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            }
        }

        /// <summary>
        /// After the delay, and only when not entering free-spin mode, copies totalCoinsWin into
        /// slotdata and raises the winning event with it.
        /// </summary>
        protected IEnumerator UpdateCoinLoop(float delay = 0f)
        {
            yield return new WaitForSeconds(delay);
            if (enterFreeSpinMode == false)
            {
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoWinning(slotdata);
            }
        }
        #endregion
    }
}
