/*
 * Runs the pick board shown before free spins. Each pick reveals part of the awarded free-spin
 * count and a tier icon, while a running total counts up on screen. While the spin manager is in
 * INIT_FREE mode, OnEnable prepares a 9-tile board, resets the total and splits the free-spin
 * count into one share per needed pick. OnClickSelectionRespond then reveals the next share and
 * icon on each click. ShowJackpotWin replaces the base win sequence: it plays two end sounds, then
 * hands control back through DoPreFreeSpin and the free-spin popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4100PreFreeSpinSelection : FlipThreeJackpotGame
    {
        public GameObject[] continueButton;

        [Header("Special Case MultipleSprite")]
        public Sprite[] grandSprite;
        public Sprite[] majorSprite;
        public Sprite[] minorSprite;
        public Sprite[] miniSprite;
        public int[] totalFSWinResult;
        public int totalFSWin;
        public Text totalFSWinObj;

        public float delayProgressSprite = 2f;

        private PopUpManagerV2 popUpManager;

        protected override void Awake()
        {
            base.Awake();
           
            // Pushed back on z. The PopUpManagerV2 found in the scene here is used at the end of
            // ShowJackpotWin and may be null.
            this.transform.localPosition = new Vector3(0,0,-2000);
            popUpManager = FindObjectOfType<PopUpManagerV2>();
        }


        protected override void OnEnable()
        {
            // Setup happens only while the machine is initialising free spins; base.OnEnable runs
            // in every mode.
            if(spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                // The jackpot type passed is 4 minus the room's free-spin type, on a board of 9
                // tiles.
                base.PrepareJackpotGame(4 - ((Room4100SpinManager)spinManager).GetFreeSpinType(),9);
                int totalFreeSpins = spinManager.slotdata.freeSpinTotalCount;
                if (HelpManagerV3.GetInstance() != null)
                {
                    HelpManagerV3.GetInstance().Show(6);
                }

                AddClickListener();
                audioManager.EnterBonus();
                // The total and its label are reset, so a new free-spin entry starts counting from
                // 0.
                totalFSWin = 0;
                totalFSWinObj.text = totalFSWin.ToString();
                // Makes one share per needed pick; the shares add up to freeSpinTotalCount.
                totalFSWinResult = getNumbers(jackpotHandler.totalClickNeeded, totalFreeSpins);
            }
            base.OnEnable();
        }

        /// <summary>
        /// Splits total into count random integers that sum to total, each between minimum and
        /// total. The minimum is normally 1. It drops to 0 when 9 shares must cover 8 or fewer
        /// spins, since nine shares of 1 would overshoot. From 20 spins up it is total / 10; for
        /// example, 25 spins give a minimum of 2.
        /// </summary>
        public int[] getNumbers(int count, int total)
        {
            int minimum = 1;
            if(total <= 8 && count == 9)
            {
                minimum = 0;
            }
            if (total >= 20 )
            {
                minimum = total / 10;
            }
            
            int maximum = total;
            int[] arrayNumbers = new int[count];
            int currentTotal = 0;

            System.Random random = new System.Random();

            // Each step narrows the range so the remaining slots can still be filled. For example,
            // with count 3, total 10 and minimum 1: the first value falls in 1..8, say 4; the
            // second in 1..5, say 5; and the third is forced to 1.
            for(int i = 0; i < count; i++)
            {
                int delta = total - currentTotal - (maximum * (count - 1 - i));
                int newMin = delta < minimum ? minimum : delta;
                delta = total - currentTotal - (minimum * (count - 1 - i));
                int newMax = delta > maximum ? maximum : delta;
                arrayNumbers[i] = random.Next(newMin, newMax+1);

                currentTotal += arrayNumbers[i];
            }

            // Random pair swaps shuffle the order, so the forced last share is not always the last
            // one revealed.
            int times = random.Next(count * 5, count * 10);
            while(times-- > 0)
            {
                swap(ref arrayNumbers[random.Next(0, count)], ref arrayNumbers[random.Next(0,count)]);
            }
            
            return arrayNumbers;
        }

        public void swap(ref int item1, ref int item2)
        {
            int temp = item1;
            item1 = item2;
            item2 = temp;
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0,-1,1);
        }

        protected override void CollectableRespond(GameObject collectable) {
            
        }

        protected override void OnClickSelectionRespond(int index)
        {
            if(selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;

            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Locks the board once totalClickNeeded picks have been made; the locking pick still
            // completes.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded ;

            // A zero share, which getNumbers gives only when its minimum is 0, leaves the tile
            // text blank instead of showing 0.
            if(totalFSWinResult[clickCounter-1] == 0)
            {
                selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text = "";
            }
            else
                selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text = totalFSWinResult[clickCounter-1].ToString();

            //combine text

            int pre_free = totalFSWin;
            // The total shown before this pick, kept in pre_free, is where the count-up starts.
            totalFSWin += totalFSWinResult[clickCounter-1];
            // Cancelling first drops any pending count-up from an earlier pick, so two tweens
            // never write the label at once.
            LeanTween.cancel(totalFSWinObj.gameObject);
            // After 1 s the label counts from the old total to the new one over 0.5 s, truncating
            // each step to an int.
            LeanTween.delayedCall(totalFSWinObj.gameObject, 1, () => {
                LeanTween.value(totalFSWinObj.gameObject, pre_free, totalFSWin, 0.5f).setOnUpdate ((float v)=>{
                    totalFSWinObj.text = ((int)v).ToString();
                });
            });

            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            // Tier values 0 to 3 pick from the grand, major, minor or mini arrays, indexed by tile
            // position, so each array needs an entry for every tile; any other value leaves the
            // icon unchanged.
            switch((int)collectableType)
            {
                case 0:
                    selection[index].effect.transform.GetChild(2).GetComponent<Image>().sprite = grandSprite[index];
                    break;
                case 1:
                    selection[index].effect.transform.GetChild(2).GetComponent<Image>().sprite = majorSprite[index];
                    break;
                case 2:
                    selection[index].effect.transform.GetChild(2).GetComponent<Image>().sprite = minorSprite[index];
                    break;
                case 3:
                    selection[index].effect.transform.GetChild(2).GetComponent<Image>().sprite = miniSprite[index];
                    break;
            }
            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);
            

            if(onClickClickableSfx != null){
                audioManager.PlaySfx(onClickClickableSfx);
            }

            UpdateProgressionBar(collectableType);
        }

        /// <summary>
        /// Only activates the effect; the base response is not run.
        /// </summary>
        protected override void EffectRespond(GameObject effect)
        {
            // show animation
            effect.SetActive(true);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            // No effect is spawned at the progression bar on this board.
            return null;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Remembers the authored scale and collapses the collectable to zero before the base
            // places it, then tweens it back over 0.5 s so it pops in.
            Vector3 scale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0, 0, 0);
            base.ShowCollectableAtProgressionBar(collectable);
            LeanTween.scale(collectable, scale, 0.5f);
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }

        protected override IEnumerator ShowJackpotWin()
        {
            // Locks the board before the end sequence starts.
            disableClick = true;
            
            yield return new WaitForSeconds(winSoundPlayDelay);
            // audioManager must be a Room4100AudioManager for these casts to succeed.
            audioManager.PlayMultiSfx( ((Room4100AudioManager)audioManager).preFreeSpinEnd,audioManager.asMultiSource );
            yield return new WaitForSeconds(winSoundPlayDelay);
            
            audioManager.PlayMultiSfx( ((Room4100AudioManager)audioManager).preFreeSpinResult,audioManager.asMultiSource );

            yield return new WaitForSeconds(winSoundPlayDuration);
            Debug.LogWarning("Finish");
            // Returns control to the spin manager and shows the free-spin popup, each only if it
            // is present.
            if(spinManager != null)
                spinManager.DoPreFreeSpin(0);
            if(popUpManager != null)
                popUpManager.PlayFreeSpinPopup(false);
        }

    }
}
