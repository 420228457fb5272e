/*
 * Runs a pick-style bonus round on a grid of symbol cells (OnEnable wires cells 0 to 11), where
 * each press in BONUS mode reveals the next amount from an array that splits the bonus amount up
 * front. EnterBonusMode randomizes the idle sprites, reads the bonus amount from the spin
 * manager's slot data and swaps the play-mode objects for the bonus-mode ones. A press goes from
 * SymbolPress to SymbolSelected and displayCard, which lock input, animate the symbol and a laser,
 * and start DisplayScore. DisplayScore reveals the amount after a delay and tweens the running
 * total, and the tween's completion calls EnablePress, which reopens input or, after eight
 * reveals, fills the unpicked cells and ends the game. ExitBonusMode resets every cell and clears
 * the win and bonus amount in slot data before handing control back to the spin manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

public class SM_Room303BonusManager : SM_BaseBonusManager,ILanguageManager
{

    /// <summary>
    /// Parallel to symbolAnimationName: CheckSymbolToPlayAnimation maps the idle clip at index k to
    /// the animate clip at index k, so both arrays must keep the same order. RandomSymbolSprite
    /// picks with Random.Range(0, 4), so it relies on exactly four entries here.
    /// </summary>
    private string[] symbolIdleName = {
        "Symbol1Idle",
        "Symbol2Idle",  
        "Symbol3Idle",  
        "Symbol4Idle"

    };
 
    private string[] symbolAnimationName = {
        "Symbol1Animate",
        "Symbol2Animate",
        "Symbol3Animate",
        "Symbol4Animate"
    };

    /// <summary>
    /// Index of the last accepted press, replayed by ReEnterBonusMode; it stays 0 until a press is
    /// accepted.
    /// </summary>
    int tempPress;
    int bonusAmount;
    /// <summary>
    /// Also the read index into distributedBonusAmounts, so the n-th reveal always gets the n-th
    /// amount whichever cell was pressed.
    /// </summary>
    int numberOfBonusRevealed; //total number of bonus credit revealed (show the credit with each pressed and found)
    /// <summary>
    /// Set to 8 in SetupBonusRoomProperties; EnablePress ends the round once numberOfBonusRevealed
    /// reaches it.
    /// </summary>
    int totalBonusClickAvailable;
    int remainingBonusAmount;
    int reservedRemainingBonus;
    int totalBonusAmountEarnedSoFar; //one of it pressed, show total bonus amount earned with each press
    int[] distributedBonusAmounts; //array that small bonus ammount for one cell
    /// <summary>
    /// The total shown when the last tween finished, used as the start value of the next tween so
    /// the counter never jumps back to zero.
    /// </summary>
    int tempAmountTxt; 
    /// <summary>
    /// True from an accepted BONUS-mode press until EnablePress runs, so only one reveal is in
    /// flight at a time.
    /// </summary>
    bool itemPressDisable;
    bool inJackpot;

    /// <summary>
    /// One flag per cell; set on selection, cleared only in ExitBonusMode, so a cell pays out once
    /// per round.
    /// </summary>
    bool [] isCardSelectedArray;
    public GameObject[] symbolContent; // hold all symbol prefab
    public GameObject[] busterRight;
    public GameObject[] busterLeft;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent; // to deactivate the reelscontent  
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject totalBonusAmountEarnedGameObject;// changing of scores display for when the symbols have been pressed
    private tk2dUIItem[] symbolItem;
    /// <summary>
    /// The delegates are stored so OnDisable can unsubscribe the exact instances OnEnable added; a
    /// fresh lambda would not match and removal would do nothing.
    /// </summary>
    private System.Action[] symbolPressHandlers;
    public GameObject titleDescriptionBonus303;
    public AudioClip defaultBgm, bonusBgm, pressSfx, loseSfx, coinLoop;
    Vector3 totalBonusAmountEarnedOriginalPosition;
    bool[] bonusSpin;

    void Awake()
    {
        // Every per-cell array is sized from symbolContent, so all of them share the same indices.
        symbolItem = new tk2dUIItem[symbolContent.Length];
        isCardSelectedArray = new bool[symbolContent.Length];
        symbolPressHandlers = new System.Action[symbolContent.Length];
        for (int i = 0; i < symbolContent.Length; i++)
        {
            symbolItem[i] = symbolContent[i].GetComponent<tk2dUIItem>();
            isCardSelectedArray[i] = false;
            // Copies the loop variable so each closure captures its own cell index rather than one
            // shared variable.
            int index = i;
            symbolPressHandlers[i] = () => SymbolPress(index);
        }
    }

    void OnEnable()
    {
        // Indices 0 to 11 are written out, so symbolContent needs at least twelve entries or this
        // throws.
        symbolItem[0].OnClick += symbolPressHandlers[0];
        symbolItem[1].OnClick += symbolPressHandlers[1];
        symbolItem[2].OnClick += symbolPressHandlers[2];
        symbolItem[3].OnClick += symbolPressHandlers[3];
        symbolItem[4].OnClick += symbolPressHandlers[4];
        symbolItem[5].OnClick += symbolPressHandlers[5];
        symbolItem[6].OnClick += symbolPressHandlers[6];
        symbolItem[7].OnClick += symbolPressHandlers[7];
        symbolItem[8].OnClick += symbolPressHandlers[8];
        symbolItem[9].OnClick += symbolPressHandlers[9];
        symbolItem[10].OnClick += symbolPressHandlers[10];
        symbolItem[11].OnClick += symbolPressHandlers[11];
        
    }

    void OnDisable()
    {
        // Mirrors OnEnable so a disabled manager receives no presses and re-enabling does not
        // subscribe a handler twice.
        symbolItem[0].OnClick -= symbolPressHandlers[0];
        symbolItem[1].OnClick -= symbolPressHandlers[1];
        symbolItem[2].OnClick -= symbolPressHandlers[2];
        symbolItem[3].OnClick -= symbolPressHandlers[3];
        symbolItem[4].OnClick -= symbolPressHandlers[4];
        symbolItem[5].OnClick -= symbolPressHandlers[5];
        symbolItem[6].OnClick -= symbolPressHandlers[6];
        symbolItem[7].OnClick -= symbolPressHandlers[7];
        symbolItem[8].OnClick -= symbolPressHandlers[8];
        symbolItem[9].OnClick -= symbolPressHandlers[9];
        symbolItem[10].OnClick -= symbolPressHandlers[10];
        symbolItem[11].OnClick -= symbolPressHandlers[11];
    }

    public override void Start()
    {
        base.Start();
        // Registers this object so ChangeLanguage is called when the language changes.
        LanguageManager.Register(this);// register this room303 bonus for language
    }

    /// <summary>
    /// resets the bonus round state and splits the bonus amount over the available picks
    /// </summary>
    private void SetupBonusRoomProperties()
    {
        tempAmountTxt = 0; //temporary amount of text

        // A local copy is taken; ShowOtherAmount uses it for the decoy range even after
        // ExitBonusMode zeroes the slot data value.
        bonusAmount = spinManager.slotdata.bonusAmount;
        numberOfBonusRevealed = 0; //temporary to hold the number of bonus revealed and no longer pressable

        totalBonusClickAvailable = 8;
        totalBonusAmountEarnedGameObject.SetActive(true); // need to be activate to see the score displayed on it
        totalBonusAmountEarnedSoFar = 0; // after pressed updated
        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);
        // Captured each round for ResetTotalBonusAmountEarnedPosition to return to.
        totalBonusAmountEarnedOriginalPosition = totalBonusAmountEarnedGameObject.transform.position;
        // Built once per round with one entry per allowed pick. DisplayScore reads it in reveal
        // order, so it must hold at least totalBonusClickAvailable entries.
        distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);
    }

        private void RandomSymbolSprite()
        {
            int rand;

            for (int i = 0; i < symbolContent.Length; i++)
            {
                // The integer overload excludes the maximum, so rand is 0 to 3 and always a valid
                // index into symbolIdleName.
                rand = UnityEngine.Random.Range(0, 4);
                symbolContent[i].GetComponent<tk2dSpriteAnimator>().Play(symbolIdleName[rand]);
            }

            // busterRight is read with busterLeft's index, so it must have at least as many
            // entries.
            for(int i = 0; i < busterLeft.Length; i++)
            {
                busterLeft[i].GetComponent<tk2dSpriteAnimator>().Play("Buster1Idle");
                busterRight[i].GetComponent<tk2dSpriteAnimator>().Play("Buster2Idle");
            }
            
        }

        // the state of the room 303 bonus enter
        public override IEnumerator EnterBonusMode()
        {
            // This must run before any press, because CheckSymbolToPlayAnimation reads each
            // animator's CurrentClip name, which is set here.
            RandomSymbolSprite();
            SetupBonusRoomProperties(); 
            SM_AudioManager.Instance.EnterBonus();

            spinManager.inChecking = false;
            currentMode = spinManager.currentMode;
            SwitchToBonusState(true);
            // The loading indicator stays up for one second after the bonus objects are switched
            // on.
            yield return new WaitForSeconds(1f);
            LoadingIndicatorManager.Hide();
        }

        // repeats the last symbol press
        public override void ReEnterBonusMode()
        {
            // Refreshes the mode first, because SymbolPress picks between the bonus and jackpot
            // paths from currentMode.
            currentMode = spinManager.currentMode;
            SymbolPress(tempPress);
        }

        //  the state of the room 303 bonus exit
        public override void ExitBonusMode()
        {

        // Restores the normal music and the play-mode objects before the cells are reset.
        SoundManager.Play(defaultBgm, true, null);
        spinManager.inChecking = false;
            SwitchToBonusState(false);

            for (int i = 0; i < symbolContent.Length; i++)
            {
                // Hides the amount text and returns sprite and text colours to opaque white,
                // undoing both the dimming and ShowOtherCard's half alpha.
                symbolContent[i].transform.Find("amountTxt").gameObject.SetActive(false);
                symbolContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                symbolContent[i].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().FontColorTop = new Color(1, 1, 1, 1);
                symbolContent[i].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().FontColorBottom = new Color(1, 1, 1, 1);
                isCardSelectedArray[i] = false; //after getting out of the bonus state, can be pressed again by reusing this variable
            }

            itemPressDisable = false;
            totalBonusAmountEarnedGameObject.SetActive(false);
            LoadingIndicatorManager.Hide();
            // The win and bonus amount in slot data are zeroed so the next EnterBonusMode does not
            // reuse this round's amount.
            spinManager.slotdata.totalWin = 0;
            spinManager.slotdata.bonusAmount = 0; // reset the bonus amount
            SlotMachineEvent.DoInputDisabled(false);
            spinManager.ResetDisplay();
            // Input is re-enabled and the display reset first, then the spin manager decides the
            // next step.
            StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
        }

    #region Symbol Press

    /// <summary>
    /// where the i argument is used within symbolselected meth
    /// </summary>
    /// <param name="i"></param>
    private void SymbolPress(int i)
    {
        // Both values are read fresh from the spin manager on every press rather than cached.
        inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        // A press is ignored while a reveal is running, on a cell already revealed, or during a
        // jackpot.
        if (!itemPressDisable && !isCardSelectedArray[i] && !inJackpot)
        {
            ShowLoading(true);
            // Recorded before the mode branch so ReEnterBonusMode can replay this cell.
            tempPress = i;

            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                ShowLoading(false);
                // Locked here and released by EnablePress when the total tween completes.
                itemPressDisable = true;
                SymbolSelected(i);
            }  
            else if (currentMode == SlotMachineCore.GameMode.JACKPOT) // the act of jackpot established with the bonus for room303
            {
                itemPressDisable = false;
                // Setting this makes the guard above reject further presses until the spin manager
                // clears it.
                spinManager.inJackpot = true;
                StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
            }
        }
    }

    /// <summary>
    /// each symbol pressed at a time to be able to found that symbol is successfully selected or not
    /// </summary>
    /// <param name="i"></param>
    public void SymbolSelected(int i)
    {
        // Guards direct callers too, since this method is public and SymbolPress's check is not
        // repeated.
        if(isCardSelectedArray[i])
        {
            return;
        }
        SoundManager.PlaySFX(this.pressSfx);
        isCardSelectedArray[i] = true;

        displayCard(i); //to change sprites
    }

    /// <summary>
    /// to display symbol and scores/amount to be earn and to change sprite transparency
    /// </summary>
    /// <param name="temp"></param>
    public void displayCard(int temp)
    {

        // The animation starts at once, while DisplayScore waits two seconds before showing the
        // amount.
        CheckSymbolToPlayAnimation(temp);
        StartCoroutine(DisplayScore(temp));

            // Every cell not yet picked, including the one just pressed only if it was already
            // marked, is dimmed to alpha 0.5 while the reveal plays; EnablePress restores them
            // with 1.
            for (int i = 0; i < symbolContent.Length; i++)
            {
                if (!isCardSelectedArray[i])
                {
                    ChangeSpriteTransparency(symbolContent[i].GetComponent<tk2dSprite>(), 0.5f, 0.2f);
                }
            }
    }

    /// <summary>
    /// reveals an amount on every symbol that was not pressed, then ends the bonus
    /// </summary>
    private void ShowOtherCard()
    {
        // Only cells never pressed get a decoy amount; these are not added to
        // totalBonusAmountEarnedSoFar.
        for (int i = 0; i < symbolContent.Length; i++)
        {
            if (!isCardSelectedArray[i])
            {
                ShowOtherAmount(i);

                // Alpha is set directly here rather than tweened, matching the 0.5 used while
                // dimmed.
                symbolContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1,0.5f);
                symbolContent[i].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().FontColorTop = new Color(1, 1, 1, 0.5f);
                symbolContent[i].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().FontColorBottom = new Color(1, 1, 1, 0.5f);
            }
        }

        // Ends through the base class; the cells keep their revealed state until ExitBonusMode
        // resets them.
        EndBonusGame(2);//to exit the bonus state
    }

        /// <summary>
        ///  amount changes after pressed the tempAmountTxt and totalBonusAmountEarnedSoFar is to get the immediate and late value of the score
        /// </summary>
        /// <param name="value"></param>
    private void DisplayTotalAmount(float value)
    {
        // Called by LeanTween on each update with the interpolated value, so the counter rolls up
        // through the intermediate values.
        totalBonusAmountEarnedGameObject.SetActive(true);
        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
    }

    private void ResetTotalBonusAmountEarnedPosition()
    {
        // Returns the total display to the position stored in SetupBonusRoomProperties.
        totalBonusAmountEarnedGameObject.transform.position = totalBonusAmountEarnedOriginalPosition;
    }

    //enable symbol to be pressable in case all the cells have been revealed then call ShowOtherCard();
    private void EnablePress()
    {
        Debug.Log("numberOfBonusRevealed: "+ numberOfBonusRevealed);
        // Runs after each reveal's tween. With eight picks allowed, the eighth completed reveal
        // ends the round and the remaining cells are shown as decoys.
        if (numberOfBonusRevealed >= totalBonusClickAvailable)
        {
            ShowOtherCard();
        }
        else
        {
            // Reopens input and brings every unpicked cell back to full opacity for the next pick.
            itemPressDisable = false;
            for(int i = 0; i < symbolContent.Length; i++)
            {
                if(!isCardSelectedArray[i])
                    ChangeSpriteTransparency(symbolContent[i].GetComponent<tk2dSprite>(), 1f, 0.2f);
            }
        }
    }

    private void ShowOtherAmount(int tempNum)
    {
        symbolContent[tempNum].transform.Find("amountTxt").gameObject.SetActive(true);
        // The maximum is exclusive and bonus / 2 uses integer division. For bonusAmount 1000 the
        // range is 100 to 499; for bonusAmount 1 both ends are 0, and Unity returns the minimum,
        // so the decoy is 0.
        int tempOtherAmount = UnityEngine.Random.Range((int)Mathf.Round(0.1f * bonusAmount), bonusAmount / 2);
        symbolContent[tempNum].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().Text = tempOtherAmount.ToString(AMOUNT_FORMAT);
    }
        #endregion

        #region Additional Method
        private IEnumerator DisplayScore(int temp)
        {
            int amount = 0;
            // The two-second wait lets the symbol and laser animations play before the amount
            // appears.
            yield return new WaitForSeconds(2);
            // Read before numberOfBonusRevealed is incremented, so the first reveal uses index 0.
            amount = distributedBonusAmounts[numberOfBonusRevealed];
            symbolContent[temp].transform.Find("amountTxt").gameObject.SetActive(true);
            symbolContent[temp].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().Text = amount.ToString(AMOUNT_FORMAT);
            numberOfBonusRevealed++;
            totalBonusAmountEarnedSoFar += amount;

            SoundManager.PlaySFX(this.coinLoop);
            // Counts from the last shown total to the new one over one second. With amounts 100
            // then 50, the tweens run 0 to 100, then 100 to 150. EnablePress runs only when the
            // tween completes.
            LeanTween.value(totalBonusAmountEarnedGameObject, DisplayTotalAmount, tempAmountTxt, totalBonusAmountEarnedSoFar, 1f).setOnComplete(EnablePress);
            // Updated right after starting the tween so the next reveal starts from this reveal's
            // final value.
            tempAmountTxt = totalBonusAmountEarnedSoFar;
    }


        private void CheckSymbolToPlayAnimation(int temp)
        {
            // Swaps the current idle clip for its animate clip; any clip that is not one of the
            // first three idle names falls through to the fourth animation.
            if (symbolContent[temp].GetComponent<tk2dSpriteAnimator>().CurrentClip.name == symbolIdleName[0])
            {
                symbolContent[temp].GetComponent<tk2dSpriteAnimator>().Play(symbolAnimationName[0]);
            }

            else if (symbolContent[temp].GetComponent<tk2dSpriteAnimator>().CurrentClip.name == symbolIdleName[1])
            {
                symbolContent[temp].GetComponent<tk2dSpriteAnimator>().Play(symbolAnimationName[1]);
            }

            else if (symbolContent[temp].GetComponent<tk2dSpriteAnimator>().CurrentClip.name == symbolIdleName[2])
            {
                symbolContent[temp].GetComponent<tk2dSpriteAnimator>().Play(symbolAnimationName[2]);
            }
            else
            {
                symbolContent[temp].GetComponent<tk2dSpriteAnimator>().Play(symbolAnimationName[3]);
            }


            #region different buster animate

            // The cell index picks which buster fires: cells 0 and 1 use busterRight[0], 2 and 3
            // busterLeft[0], 4 and 6 busterRight[1], 5 and 7 busterLeft[1], 8 and 11
            // busterRight[2], and 9 and 10 busterLeft[2]. An index above 11 plays no buster.
            switch (temp)
            {
            #region RightSide
                case 0:
                    // Each case moves and stretches the buster's LaserAnimate child before playing
                    // it. Right busters use a negative local x offset and left busters a positive
                    // one, and the x scale changes the laser's length for each cell.
                    busterRight[0].GetComponent<tk2dSpriteAnimator>().Play("Buster2Animate");

                    busterRight[0].transform.Find("LaserAnimate").transform.localPosition = new Vector3(-0.95f, -0.02f, 0);
                    busterRight[0].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.7f, 1, 1);
                    busterRight[0].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 1:
                    busterRight[0].GetComponent<tk2dSpriteAnimator>().Play("Buster2Animate");

                    busterRight[0].transform.Find("LaserAnimate").transform.localPosition = new Vector3(-0.72f, -0.02f, 0);
                    busterRight[0].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.48f, 1, 1);
                    busterRight[0].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 2:
                    busterLeft[0].GetComponent<tk2dSpriteAnimator>().Play("Buster1Animate");

                    busterLeft[0].transform.Find("LaserAnimate").transform.localPosition = new Vector3(0.72f, -0.08f, 0);
                    busterLeft[0].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.5f, 1, 1);
                    busterLeft[0].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 3:
                    busterLeft[0].GetComponent<tk2dSpriteAnimator>().Play("Buster1Animate");

                    busterLeft[0].transform.Find("LaserAnimate").transform.localPosition = new Vector3(0.95f, -0.08f, 0);
                    busterLeft[0].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.67f, 1, 1);
                    busterLeft[0].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;


                case 4:
                    busterRight[1].GetComponent<tk2dSpriteAnimator>().Play("Buster2Animate");

                    busterRight[1].transform.Find("LaserAnimate").transform.localPosition = new Vector3(-0.92f, -0.017f, 0);
                    busterRight[1].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.7f, 1, 1);
                    busterRight[1].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 5:
                    busterLeft[1].GetComponent<tk2dSpriteAnimator>().Play("Buster1Animate");

                    busterLeft[1].transform.Find("LaserAnimate").transform.localPosition = new Vector3(0.54f, -0.072f, 0);
                    busterLeft[1].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.3f, 1, 1);
                    busterLeft[1].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 6:
                    busterRight[1].GetComponent<tk2dSpriteAnimator>().Play("Buster2Animate");

                    busterRight[1].transform.Find("LaserAnimate").transform.localPosition = new Vector3(-0.54f, -0.017f, 0);
                    busterRight[1].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.3f, 1, 1);
                    busterRight[1].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 7:
                    busterLeft[1].GetComponent<tk2dSpriteAnimator>().Play("Buster1Animate");

                    busterLeft[1].transform.Find("LaserAnimate").transform.localPosition = new Vector3(1.044f, -0.072f, 0);
                    busterLeft[1].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.7f, 1, 1);
                    busterLeft[1].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;
            #endregion
            #region leftSide
                


                case 8:
                    busterRight[2].GetComponent<tk2dSpriteAnimator>().Play("Buster2Animate");

                    busterRight[2].transform.Find("LaserAnimate").transform.localPosition = new Vector3(-1f, -0.022f, 0);
                    busterRight[2].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.7f, 1, 1);
                    busterRight[2].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 9:
                    busterLeft[2].GetComponent<tk2dSpriteAnimator>().Play("Buster1Animate");

                    busterLeft[2].transform.Find("LaserAnimate").transform.localPosition = new Vector3(0.55f, -0.09f, 0);
                    busterLeft[2].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.28f, 1, 1);
                    busterLeft[2].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 10:
                    busterLeft[2].GetComponent<tk2dSpriteAnimator>().Play("Buster1Animate");

                    busterLeft[2].transform.Find("LaserAnimate").transform.localPosition = new Vector3(0.8f, -0.09f, 0);
                    busterLeft[2].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.47f, 1, 1);
                    busterLeft[2].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;



                case 11:
                    busterRight[2].GetComponent<tk2dSpriteAnimator>().Play("Buster2Animate");

                    busterRight[2].transform.Find("LaserAnimate").transform.localPosition = new Vector3(-0.3f, -0.022f, 0);
                    busterRight[2].transform.Find("LaserAnimate").GetComponent<tk2dSprite>().scale = new Vector3(0.15f, 1, 1);
                    busterRight[2].transform.Find("LaserAnimate").GetComponent<tk2dSpriteAnimator>().Play();
                    break;


                    #endregion
            }

                #endregion
            

        }

        /// <summary>
        /// switches between the play mode objects and the bonus mode objects
        /// </summary>
        /// <param name="isEnable"></param>
        void SwitchToBonusState(bool isEnable)
        {
            // Play-mode and bonus-mode objects are always set to opposite states, so one call
            // switches the whole screen either way.
            SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
            playModeBackground.SetActive(!isEnable);
            reelsContent.SetActive(!isEnable);
            bonusMode.SetActive(isEnable);
            bonusModeBackground.SetActive(isEnable);
        }
    #endregion

        #region LanguageFeature

        /// <summary>
        /// to set the text within the title obj if it exist
        /// </summary>
        /// <param name="manager"></param>
        public void ChangeLanguage(LanguageData manager)
        {
            // Only the title text is localized, and it is skipped when no title object is
            // assigned.
            if (titleDescriptionBonus303 != null)
            {
                titleDescriptionBonus303.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus303;
            }
        }
        #endregion

    }
