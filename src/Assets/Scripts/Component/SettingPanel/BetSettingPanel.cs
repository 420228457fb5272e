using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using  ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Component
{
    [Obsolete("Discarded Old code..")]
    public class BetSettingPanel : MonoBehaviour, SettingPanelController.PanelBehaviour
    {
        /// <summary>
        /// Keys are spin counts and values are their display labels. -1 stands for unlimited spins.
        /// Every count passed to UpdateAutoSpinCountOnPage must be one of these keys, or the lookup
        /// throws.
        /// </summary>
        private Dictionary<int, string> autoSpinDictionary = new Dictionary<int, string>() { 
            {0, "0"}, {10, "10"}, {25, "25"}, {50, "50"},
            {100, "100"}, {200, "200"}, {500, "500"},{-1, "Unlimited"}
        };

        private int[] autoSpinArray;
        
        public GameObject betValueSlider = null;            //Bet Value selector       
        public GameObject lineBetSlider = null;             //Line Bet Value selector 
        public GameObject lineBetTxt = null;                //to keep the line bet in string
        public GameObject betValueTxt = null;               //to keep the bet value in string
        public GameObject betInCoinsTxt = null;             //to  will pass the result to this coin in string
        public GameObject betInCashTxt = null;
        public GameObject betInCashCurrencyNameTxt = null;              
        public GameObject lineBetInfoTxt = null;            //to keep the line bet in string
        public GameObject betValueInfoTxt = null;           //to keep the bet value in string
        public GameObject totalBetInfoTxt = null;           //to  will pass the result to this coin in string
        public GameObject totalWinInfoTxt = null;           //to keep total win in string
        public GameObject userBalanceInfoTxt = null;        //to keep remain balance in string
        public GameObject userNameInfoTxt = null;           //to keep user name in string
        public GameObject autoSpinSlider = null;            //Auto Spin selector 
        public GameObject autoSpinAmountTxt = null;         //To keep the auto spin value in string

        public GameObject betValueAmount = null;
        public GameObject lineBetAmount = null;
        public GameObject autoSpinAmount = null;

        private int betValueList = 0;
        private int betValue = 0;
        private int[] betValuesArray = new int[]{1,2,5};

        private int lineBetList = 0;
        private int lineBet = 0;
        private int[] lineBetsArray = new int[] { 10,20,50,100,250,500,1000};
        
        private int autoSpinCount = 0;
        private int autoSpinListIndex = 0;

        private int totalBetinCoin = 0;
        
        public int totalLine = 0;
        
        private ValbeTia.SlotMachine.Model.SlotData _data;
        private SpinManager spinManager;

        void Awake()
        {
            //initialize the auto spin array from dictionary values stored in array
            autoSpinArray = new int[autoSpinDictionary.Values.Count];
            
            //copies the collection value into an array object
            autoSpinDictionary.Keys.CopyTo(autoSpinArray,0);

            //Initialize the spin manager
            spinManager = FindObjectOfType<SpinManager>();
        }

        public void OnOpen()
        {
            // Shows the label for key 0, which must stay in autoSpinDictionary.
            UpdateAutoSpinCountOnPage(0);

            //to make autoSpinListIndex first element of collection, that is 0 to make it modifiable
            autoSpinListIndex = 0;
            // Resetting both the index and the count makes the next plus step start from the first
            // entry.
            autoSpinCount = 0;
            
            Debug.Log(string.Format("<color=cyan>BetSetting Panel is Opened</color>"));

        }

        public void OnClose()
        {
            Debug.Log(string.Format("<color=magenta>BetSettingPanel is closed"));
            // Sends the count chosen with the plus and minus buttons. -1 means unlimited.
            SlotMachineEvent.DoUpdateAutoSpinCount(autoSpinCount);
        }

        void OnEnable()
        {
			SlotMachineEvent.UpdateDisplay += new SlotMachineEvent.UpdateDisplayHandler ( UpdateBetInfo );
            SlotMachineEvent.Ready += new SlotMachineEvent.UpdateDisplayHandler ( ReadyDisplay );
		}

		void OnDisable()
        {
			// Removal works with a new delegate instance because delegates compare equal by target
			// and method.
			SlotMachineEvent.UpdateDisplay -= new SlotMachineEvent.UpdateDisplayHandler ( UpdateBetInfo );
            SlotMachineEvent.Ready -= new SlotMachineEvent.UpdateDisplayHandler ( ReadyDisplay );
		}

        void Start()
        {
            // Keeps every slider position a valid array index. With 7 line bets the slider runs
            // from 0 to 6.
            lineBetSlider.GetComponent<Slider>().maxValue = (lineBetsArray.Length) -1;

            betValueSlider.GetComponent<Slider>().maxValue = (betValuesArray.Length) -1;

            //Total Line
            spinManager.slotdata.totalLines = totalLine;
            
            // autoSpinArray is filled in Awake, which Unity runs before Start, so its length is
            // known here.
            autoSpinSlider.GetComponent<Slider>().maxValue = autoSpinArray.Length -1;

            autoSpinAmountTxt.GetComponent<Text>().text = spinManager.AutoSpinCount.ToString();
		}
		
        public void AutoSpinCalculation()
        {
            int autoSpinCount = 0;
            // This local hides the field of the same name, so the count that OnClose sends is not
            // changed here. The slider position is an index into autoSpinArray. The value found
            // there is a dictionary key, so the label lookup below cannot miss.
            autoSpinCount = autoSpinArray[(int)autoSpinSlider.GetComponent<Slider>().value]; 
            autoSpinAmountTxt.GetComponent<Text>().text = autoSpinDictionary[autoSpinCount].ToString();  //display the result in string
            spinManager.AutoSpinCount = autoSpinCount;
        }

        public void PlusBetValue()
        {
            // Cycles through betValuesArray. Going up from 5 wraps to 1.
            if(betValueList == (betValuesArray.Length - 1)){
                betValueList = 0;
            } else {
                betValueList++;
            }   

            betValue = betValuesArray[betValueList];
            // Pairs the new bet value with the line bet already stored in slotdata.
            // DisplayTotalCoinBet then writes both back.
            DisplayTotalCoinBet(spinManager.slotdata.lineBet,betValue, totalLine);
            betValueAmount.GetComponent<Text>().text = betValue.ToString();
        }

        public void MinusBetValue()
        {
            if(betValueList == 0){
                betValueList = (betValuesArray.Length - 1);
            } else {
                betValueList -= 1;
            }     
            
            betValue = betValuesArray[betValueList];
            DisplayTotalCoinBet(spinManager.slotdata.lineBet,betValue, totalLine);
            betValueAmount.GetComponent<Text>().text = betValue.ToString();
        }

        public void PlusLineBet()
        {
            if(lineBetList == (lineBetsArray.Length -1))
                lineBetList = 0;
            else
                lineBetList++;

            lineBet = lineBetsArray[lineBetList];
            DisplayTotalCoinBet(lineBet,spinManager.slotdata.betValue, totalLine);
            lineBetAmount.GetComponent<Text>().text = lineBet.ToString();
        }

        public void MinusLineBet()
        {
            if(lineBetList == 0)
                lineBetList = lineBetsArray.Length -1;
            else
                lineBetList--;

            lineBet = lineBetsArray[lineBetList];
            DisplayTotalCoinBet(lineBet,spinManager.slotdata.betValue, totalLine);
            lineBetAmount.GetComponent<Text>().text = lineBet.ToString();
        }

		public void PlusAutoSpin()
		{
			if(autoSpinListIndex == autoSpinArray.Length - 1)
				autoSpinListIndex = 0;
			else
				autoSpinListIndex++;

			autoSpinCount = autoSpinArray[autoSpinListIndex];
            UpdateAutoSpinCountOnPage(autoSpinCount);
		}

        public void MinusAutoSpin()
        {
			// Wraps to the last entry when the index equals the first key of autoSpinArray, not
			// when it equals zero. Otherwise it steps back one entry.
			if(autoSpinListIndex == autoSpinArray[0])
				autoSpinListIndex = autoSpinArray.Length - 1;
			else
				autoSpinListIndex--;

			autoSpinCount = autoSpinArray[autoSpinListIndex];
            UpdateAutoSpinCountOnPage(autoSpinCount);
        }

        private void UpdateAutoSpinCountOnPage(int count)
        {
            Debug.Log("auto spin: " + count);
            autoSpinAmount.GetComponent<Text>().text = autoSpinDictionary[count].ToString();

        }

        //Maximum bet
        public void MaximumBet()
        {
            int maxBetValue = 0;
            int maxLineBetValue = 0;

            betValueSlider.GetComponent<Slider>().value = betValueSlider.GetComponent<Slider>().maxValue;
            lineBetSlider.GetComponent<Slider>().value = lineBetSlider.GetComponent<Slider>().maxValue;

            // maxValue is the last index set in Start, so these pick 5 and 1000. With 20 lines the
            // total is 1000 * 5 * 20 = 100,000 coins.
            maxBetValue = betValuesArray[(int)betValueSlider.GetComponent<Slider>().maxValue];
            maxLineBetValue = lineBetsArray[(int)lineBetSlider.GetComponent<Slider>().maxValue];

            lineBetTxt.GetComponent<Text>().text = maxLineBetValue.ToString();
            betValueTxt.GetComponent<Text>().text = maxBetValue.ToString();

            betValueAmount.GetComponent<Text>().text = maxBetValue.ToString();
            lineBetAmount.GetComponent<Text>().text = maxLineBetValue.ToString();

            DisplayTotalCoinBet(maxLineBetValue, maxBetValue, totalLine);

            Debug.Log("maximum bet is trigger");
        }

        public void SliderValueCalculation()
        {
            //To keep the bet value
            int betValueAmount = 0;
            
            //To keep the line bet value
            int lineBetAmount = 0;
            
            //To store the selected bet value in this betValue
            //take the index of array according to the position of slider
            betValueAmount = betValuesArray[(int)betValueSlider.GetComponent<Slider>().value];
            
            //To store the selected bet value in this lineBetValue
            //take the index of array according to the position of slider
            lineBetAmount = lineBetsArray[(int)lineBetSlider.GetComponent<Slider>().value];
            
            //To display the selected line bet and bet value
            lineBetTxt.GetComponent<Text>().text = lineBetAmount.ToString();
            betValueTxt.GetComponent<Text>().text = betValueAmount.ToString();
           
            //To display the total bet in coin in the bet panel
            DisplayTotalCoinBet(lineBetAmount, betValueAmount, totalLine);
        }

        public void DisplayTotalCoinBet(int _lineBetAmount, int _betValueAmount, int _totalLine)
		{
            //To calculate the total bet in coin
            totalBetinCoin = _lineBetAmount * _betValueAmount * _totalLine;
            // Writing these values back to slotdata is what makes the later plus and minus steps
            // start from this bet.
            spinManager.slotdata.betValue = _betValueAmount;
            spinManager.slotdata.lineBet = _lineBetAmount;
            spinManager.slotdata.totalLines = _totalLine;

            Debug.Log("total line: " +  totalLine);

            //To display the output of the results
            betInCoinsTxt.GetComponent<Text>().text = totalBetinCoin.ToString("###,###,###,##0");
            lineBetInfoTxt.GetComponent<Text>().text =  _lineBetAmount.ToString("###,###,###,##0");   //To display line bet in info text
            betValueInfoTxt.GetComponent<Text>().text = _betValueAmount.ToString("###,###,###,##0");  //To display bet value in info text
            totalBetInfoTxt.GetComponent<Text>().text = totalBetinCoin.ToString("###,###,###,##0");  //To display total bet in info text
            // Cash is coins times the login coin rate divided by 100. For example, 500 coins at
            // rate 2 gives 10.00.
            betInCashTxt.GetComponent<Text>().text = CalculateTotalBetInCash(totalBetinCoin, Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinRate, 100).ToString("###,###,###,##0.00");
		}

        private void UpdateBetInfo(ValbeTia.SlotMachine.Model.SlotData data)
		{
			lineBetInfoTxt.GetComponent<Text>().text        =  data.lineBet.ToString("###,###,###,##0");
			betValueInfoTxt.GetComponent<Text>().text       =  data.betValue.ToString("###,###,###,##0");
			totalBetInfoTxt.GetComponent<Text>().text       =  data.totalBet.ToString("###,###,###,##0");
			userBalanceInfoTxt.GetComponent<Text>().text    =  data.totalCoins.ToString("###,###,###,##0");
			totalWinInfoTxt.GetComponent<Text>().text       =  data.totalWin.ToString("###,###,###,##0");
			userNameInfoTxt.GetComponent<Text>().text       =  data.username;
			betInCashCurrencyNameTxt.GetComponent<Text>().text = data.currencyName;
			
			//Update Bet Setting Panel
			betValueAmount.GetComponent<Text>().text = data.betValue.ToString();
            lineBetAmount.GetComponent<Text>().text = data.lineBet.ToString();
		}

		private float CalculateTotalBetInCash(int totalBet, float rate, float ratio){
			float newRate = 0;
			 // Converts coins to cash rounded to two decimals. For example, 1234 coins at rate 0.5
			 // with ratio 100 gives 1234 * 0.5 / 100 = 6.17.
			 newRate = Mathf.Round(totalBet * rate/ratio * 100f)/100f;
			return newRate;
		}

		private void ReadyDisplay(ValbeTia.SlotMachine.Model.SlotData data)
        {
            UpdateBetInfo(data);
            
            //betting amount update
            lineBetSlider.GetComponent<UnityEngine.UI.Slider>().value = GetIndexFromArray(data.lineBet, lineBetsArray);
           
		    betValueSlider.GetComponent<UnityEngine.UI.Slider>().value = GetIndexFromArray(data.betValue, betValuesArray);
            
            //Update info
			betInCoinsTxt.GetComponent<Text>().text = data.totalBet.ToString("###,###,###,##0");
			// This uses the rate carried in data, while bets changed from this panel use the login
			// coin rate.
			betInCashTxt.GetComponent<Text>().text = CalculateTotalBetInCash(data.totalBet, data.currencyRate, 100).ToString("###,###,###,##0.00");
			betInCashCurrencyNameTxt.GetComponent<Text>().text = data.currencyName;
		}

		/// <summary>
		/// Returns the index of the first match, or -1 when the value is not in the array.
		/// </summary>
		private int GetIndexFromArray(int value, int[] array){
			int index = -1;
			for(int i = 0; i < array.Length; i++)
			{
				if(value == array[i])
				{
					index = i;
					break;
				}
			}
			return index;
		}
    }

    

}
