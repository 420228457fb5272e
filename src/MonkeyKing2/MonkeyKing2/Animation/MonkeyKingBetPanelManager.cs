/*
 * Runs the betting panel of a Unity arcade round. While betting is open, each click adds the
 * selected unit stake to one bet object; the stake is capped per object and checked against the
 * player's balance. The stakes go to the game controller on confirm, or automatically when the
 * round timer reaches zero. Awake builds the lists, the key-to-object dictionary and the cached
 * click delegates before OnEnable subscribes to buttons and controller events. The Ready state
 * resets the panel and pay rates, and the last placed stakes are kept for rebet. After results,
 * LeanTween animates the win and balance labels.
 */
namespace ValbeTia.Arcade.MonkeyKing
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using ValbeTia.Utils;

	public class MonkeyKingBetPanelManager : MonoBehaviour, ILanguageManager
	{
		//maximum bets for each bet object is 10000 based on new request 
		private const int MAXIMUM_BET = 10000;
		
		#region Controller
		private MonkeyKingGameController gameController;
		#endregion
		
		#region Bet Information
		[Header("Bet Information")]
		[SerializeField] private List<GameData.BetIconData> betIconList;
		[SerializeField] private List<GameData.SideBetData> sideBetList;
		/// <summary>
		/// Filled only by CollectThenPlaceBet. ResetBetPanel shows the rebet button when either
		/// last list is non-empty.
		/// </summary>
		[SerializeField] private List<GameData.BetIconData> lastBetIconList;   //use for rebet
		[SerializeField] private List<GameData.SideBetData> lastSideBetList;   //use for rebet
		#endregion
		
		#region Bet Type Objects
		[Header("Bet Pool Panel")]
		public GameObject[] mkBetObjects;
		public GameObject[] betDimImg;
		/// <summary>
		/// Indexes into this array are the values passed to BetObjectOnClick. betObjectClickActions
		/// holds one delegate per entry.
		/// </summary>
		public Button[] betObjectBtn;
		public GameObject betPanel;
		public GameObject betPoolPanel;
		public Button expandBtn;
		/// <summary>
		/// Toggled by ExpandAndHidePanel and set directly by DisplayBetPanel, so both agree on
		/// which animation plays next.
		/// </summary>
		private bool isShow;
		
		/// <summary>
		/// Keys are numeric icon IDs as strings, or side bet types. AssignPayRate, RebetBtnOnClick
		/// and the result animations look up objects here.
		/// </summary>
		private Dictionary<string,GameObject> betObjectDictionary;
		#endregion
		
		#region Bet Information UI
		[Header("Player Bet Info")]
		public GameObject playerName;
		public GameObject playerBalance;  
		public GameObject betTextObject;   
		public GameObject winObject;
		
		#region Button
		public GameObject unitBet;
		public GameObject comfirmBetBtn;
		public GameObject clearBtn;
		public GameObject rebetBtn;
		#endregion
		
		#region Title
		public GameObject betImg;
		public GameObject winImg;
		#endregion
		
		#region Sprite
		/// <summary>
		/// unitClick indexes both this array and betList, so the sprite shown matches the stake
		/// used.
		/// </summary>
		public Sprite[] betAmounts;
		/// <summary>
		/// ChangeLanguage reads indexes 0 to 5 in this order: bet title, win title, unit button,
		/// confirm, clear, rebet.
		/// </summary>
		public Sprite [] spriteEN;
		public Sprite [] spriteCN;
		#endregion
		
		#region Bet Value
		private int unitClick = 0;
		private int[] betIconValue;
		private int[] sideBetValue;
		#endregion

		[Header("Data")]
		[SerializeField]private int totalBet;
		/// <summary>
		/// Set after a successful rebet and cleared by the next single bet click or a successful
		/// confirm.
		/// </summary>
		private bool isRebet = false;
		#endregion
		
		#region Round
		[Header("Round")]
		public GameObject roundTitleTxt;
		public GameObject roundCount;
		/// <summary>
		/// True once a confirm has placed stakes, and cleared on Ready. OnTimeUp checks it so
		/// stakes are not placed a second time when time runs out.
		/// </summary>
		public bool hasBetForCurrentRound = false;
		#endregion
		
		#region Audio Manager
		private MonkeyKingAudioManager audioManager;
		#endregion
		
		#region OnEnable/OnDisable/Awake/Start
		/// <summary>
		/// Click delegates come from betObjectClickActions, so OnDisable can remove the same
		/// instances. Hold-and-fire handlers are added only on the first enable because OnDisable
		/// never removes them; re-adding them would fire BetObjectOnClick twice per hold.
		/// </summary>
		private void OnEnable(){
			expandBtn.GetComponent<Button>().onClick.AddListener(ExpandAndHidePanel);
			unitBet.GetComponent<Button>().onClick.AddListener(UnitBetOnClick);
			rebetBtn.GetComponent<Button>().onClick.AddListener(RebetBtnOnClick);
			clearBtn.GetComponent<Button>().onClick.AddListener(ClearBtnOnClick);
			comfirmBetBtn.GetComponent<Button>().onClick.AddListener(ComfirmBtnOnClick);
			gameController.onStateChanged += OnGameControllerState;
			gameController.onTimerTick += OnTimeUp;
			
			for (int i = 0; i < betObjectBtn.Length; i++) {
				// A C# for-loop variable is shared across iterations, so the lambda captures this
				// per-iteration copy; capturing i would give every button the final index.
				int temp = i;
				betObjectBtn[i].onClick.AddListener(betObjectClickActions[temp]);
				if (!isHoldSubscribed)
					betObjectBtn [i].GetComponent<BetObjectButtonFunction> ().onHoldAndFire += () => {
						BetObjectOnClick(temp);
					};
			}
			isHoldSubscribed = true;
		}
		
		/// <summary>
		/// Removes what OnEnable added, except the hold-and-fire handlers, which stay attached
		/// across disable and enable.
		/// </summary>
		private void OnDisable()
		{
			expandBtn.GetComponent<Button>().onClick.RemoveListener(ExpandAndHidePanel);
			unitBet.GetComponent<Button>().onClick.RemoveListener(UnitBetOnClick);
			rebetBtn.GetComponent<Button>().onClick.RemoveListener(RebetBtnOnClick);
			clearBtn.GetComponent<Button>().onClick.RemoveListener(ClearBtnOnClick);
			comfirmBetBtn.GetComponent<Button>().onClick.RemoveListener(ComfirmBtnOnClick);
			
			gameController.onStateChanged -= OnGameControllerState;
			gameController.onTimerTick -= OnTimeUp;
			
			for (int i = 0; i < betObjectBtn.Length; i++) 
			{
				int temp = i;
				betObjectBtn[i].onClick.RemoveListener(betObjectClickActions[temp]);
			}
		}

		/// <summary>
		/// Unity runs Awake before OnEnable, so gameController and betObjectClickActions exist when
		/// OnEnable subscribes with them.
		/// </summary>
		private void Awake(){
			betIconList = new List<GameData.BetIconData>();
			sideBetList = new List<GameData.SideBetData>();
			lastBetIconList = new List<GameData.BetIconData>();
			lastSideBetList = new List<GameData.SideBetData>();

			betObjectDictionary = new Dictionary<string, GameObject>()
			{
				{"11",mkBetObjects[0]},
				{"12",mkBetObjects[1]},
				{"13",mkBetObjects[2]},
				{"21",mkBetObjects[3]},
				{"22",mkBetObjects[4]},
				{"23",mkBetObjects[5]},
				{"31",mkBetObjects[6]},
				{"32",mkBetObjects[7]},
				{"33",mkBetObjects[8]},
				{"41",mkBetObjects[9]},
				{"42",mkBetObjects[10]},
				{"43",mkBetObjects[11]},
				{"B", mkBetObjects[12]},
				{"T", mkBetObjects[13]},
				{"P", mkBetObjects[14]}
			};
			
			// Cached so the delegate passed to RemoveListener is the same instance that was added;
			// a new lambda would not match and would leave the listener attached.
			betObjectClickActions = new UnityEngine.Events.UnityAction[betObjectBtn.Length];
			for (int i = 0; i < betObjectBtn.Length; i++) {
				int temp = i;
				betObjectClickActions[i] = () => BetObjectOnClick(temp);
			}
			
			audioManager = FindObjectOfType<MonkeyKingAudioManager> ();
			gameController = FindObjectOfType<MonkeyKingGameController>();
		}

		/// <summary>
		/// Hides rebet, clears the dim overlays, registers for language changes and starts at the
		/// first unit, 10.
		/// </summary>
		void Start()
		{
			rebetBtn.SetActive(false);
			EnableBetDim(false);
			LanguageManager.Register(this);
			
			ResetPlayerBetInfo();
		}

		#endregion

		#region Method
		/// <summary>
		/// Runs the balance check first (totalBet plus targetBet), then the button's interactable
		/// check. It then updates either the side list or the main list in place, so repeated
		/// clicks on one object add up.
		/// </summary>
		public void BetObjectOnClick(int i)
		{
			//not enough balance, stop user place bet
			if (!IsValidBetAmount (targetBet))
			{
				return;
			}
			
			if( !betObjectBtn[i].interactable)
				return;
		
			// The coin marker is shown only after the stake has been recorded; both early returns
			// leave it unchanged.
			GameObject coin = betObjectBtn[i].GetComponentInParent<BetObject>().BetCoin().gameObject;
			if (isRebet) {
				isRebet = false;
			}

			//Temp value for add and drag current bet
			int tempValue = 0;
			string betIconID;
			// An IconID of 0 marks a side bet; these are keyed by SideBetType instead of a numeric
			// icon.
			if(betObjectBtn[i].GetComponentInParent<BetObject>().IconID() == 0) //if side bet
			{
				betIconID = betObjectBtn[i].GetComponentInParent<BetObject>().SideBetType();

				//抓list 去看有無符合tag的
				var t = sideBetList.Find (x => x.Type == betIconID);
				if(t != null)
				{
					//如果有表示點過，下注金額為目前金額+之前按過的值
					if(t.Value >= MAXIMUM_BET)
					{
						return; //if tempValue >= MAXIMUM_BET, user cannot bet it
					}
					tempValue = Mathf.Min(t.Value + targetBet, MAXIMUM_BET); //else, add the current bet, if tempValue > MAXIMUM BET return MAXIMUM BET;
					t.Value = tempValue;
				}
				else
				{
					//沒按過，加入下注列表的值等於目前金額
					tempValue = Mathf.Min(targetBet, MAXIMUM_BET); //else, add the current bet, if tempValue > MAXIMUM BET return MAXIMUM BET;
					sideBetList.Add(new GameData.SideBetData(betIconID, tempValue));
				}			
			}
			else //if normal bet
			{
				int betIconIDInt = betObjectBtn[i].GetComponentInParent<BetObject>().IconID();
				betIconID = betIconIDInt.ToString();
				//抓list 去看有無符合tag的
				var t = betIconList.Find (x => x.Icon.ToString() == betIconID);
				
				if(t != null)
				{
					//如果有表示點過，下注金額為目前金額+之前按過的值
					if(t.Value >= MAXIMUM_BET)
					{
						return; //if tempValue >= MAXIMUM_BET, user cannot bet it
					}
					
					tempValue = Mathf.Min(t.Value + targetBet, MAXIMUM_BET); //else, add the current bet, if tempValue > MAXIMUM BET return MAXIMUM BET;
					t.Value = tempValue;
				}
				else
				{
					//沒按過，加入下注列表的值等於目前金額
					tempValue = Mathf.Min (targetBet, MAXIMUM_BET); //else, add the current bet, if tempValue > MAXIMUM BET return MAXIMUM BET;
					betIconList.Add(new GameData.BetIconData(betIconIDInt, tempValue));
				}
			}

			// The "###,###,##0" format groups digits, so 12345 shows as "12,345". hasBet is later
			// read by ActivateIconBetAnimation.
			audioManager.PlayUISfx (audioManager.clip.betSingle);

			betObjectBtn[i].GetComponentInParent<BetObject>().BetAmountTxt().color = betTxtColor;
			betObjectBtn[i].GetComponentInParent<BetObject>().BetAmountTxt().text = tempValue.ToString("###,###,##0");
			betObjectBtn[i].GetComponentInParent<BetObject>().hasBet = true;

			// Recomputes totalBet from both lists, so the next balance check sees this click.
			UpdateBetAmountTxt(); 
			coin.SetActive(true);

			// Hiding rebet once manual betting starts keeps a rebet from being stacked on top of
			// manual stakes.
			rebetBtn.SetActive(false);
		}

		/// <summary>
		/// With three sprites, unitClick cycles 0, 1, 2, 0, so targetBet goes 10, 100, 1000 and
		/// back to 10. The icon is the child named "Unit100".
		/// </summary>
		public void UnitBetOnClick()
		{
			audioManager.PlayUISfx (audioManager.clip.betPlacedSfx);
			unitClick = (unitClick + 1) % betAmounts.Length;
			targetBet = betList[unitClick];
			unitBet.transform.Find("Unit100").GetComponent<Image>().sprite = betAmounts[unitClick];
		}

		/// <summary>
		/// When nothing is staked, CollectThenPlaceBet returns false and the panel stays enabled
		/// for more betting.
		/// </summary>
		public void ComfirmBtnOnClick()
		{
			audioManager.PlayUISfx (audioManager.clip.betPlacedSfx);
			hasBetForCurrentRound = CollectThenPlaceBet();
			
			if (hasBetForCurrentRound) 
			{
				EnableBetState (false);
				isRebet = false;
			}
		}
		
		// if not valid, return false, do not play game
		private bool IsValidBetAmount(int currentBetValue) {
			if ((totalBet + currentBetValue) > gameController.gameData.balance) {
				gameController.DoOnErrorOccur(701, true);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clones each previous stake and adds its value onto the current totalBet. The last lists
		/// share element objects with the lists that were placed, and BetObjectOnClick changes
		/// Value in place, so cloning keeps later clicks from altering what the next rebet
		/// restores.
		/// </summary>
		public void RebetBtnOnClick()
		{
			audioManager.PlayUISfx (audioManager.clip.betPlacedSfx);
			//add the previous round bets to the bet panel
			betIconList.Clear ();
			foreach (GameData.BetIconData betIconData in lastBetIconList)
			{
				totalBet += betIconData.Value;
				betIconList.Add ((GameData.BetIconData)betIconData.Clone ());
			}

			sideBetList.Clear ();
			foreach (GameData.SideBetData sideBetData in lastSideBetList)
			{
				totalBet += sideBetData.Value;
				sideBetList.Add ((GameData.SideBetData)sideBetData.Clone ());
			}

			// Passing 0 checks the total already built up above. On failure the lists and totalBet
			// are emptied before return.
			if(!IsValidBetAmount(0))
			{
				totalBet = 0;
				betIconList.Clear();
				sideBetList.Clear();
				return;
			}

			isRebet = true;

			for (int i = 0; i < lastBetIconList.Count; i++) 
			{
				string _betIconId_Str = lastBetIconList[i].Icon.ToString();
				// This lookup shadows the betObjectBtn field. A key missing from the dictionary
				// would throw KeyNotFoundException.
				var betObjectBtn = betObjectDictionary[_betIconId_Str];

				betObjectBtn.GetComponentInParent<BetObject>().BetAmountTxt().text = lastBetIconList[i].Value.ToString("###,###,##0");
				betObjectBtn.GetComponentInParent<BetObject>().hasBet = true;
				betObjectBtn.GetComponentInParent<BetObject>().BetAmountTxt().color = betTxtColor;
				betObjectBtn.GetComponentInParent<BetObject>().BetCoin().SetActive (true);
			}
			
			for (int i = 0; i < lastSideBetList.Count; i++) 
			{
				string _betIconId_Str = lastSideBetList[i].Type;
				var betObjectBtn = betObjectDictionary[_betIconId_Str];

				betObjectBtn.GetComponentInParent<BetObject>().BetAmountTxt().text = lastSideBetList[i].Value.ToString("###,###,##0");
				betObjectBtn.GetComponentInParent<BetObject>().hasBet = true;
				betObjectBtn.GetComponentInParent<BetObject>().BetAmountTxt().color = betTxtColor;
				betObjectBtn.GetComponentInParent<BetObject>().BetCoin().SetActive (true);
			}
			
			rebetBtn.SetActive(false);

			// Recomputes totalBet from the restored lists, replacing the running sum built above.
			UpdateBetAmountTxt();
		}

		public void ClearBtnOnClick()
		{
			ResetBetPanel();
			audioManager.PlayUISfx (audioManager.clip.betClearedSfx);
		}

		/// <summary>
		/// Keeps the last lists, so rebet stays available after a clear or at the start of a new
		/// round.
		/// </summary>
		public void ResetBetPanel()
		{
			if(lastBetIconList.Count > 0 || lastSideBetList.Count > 0)
				rebetBtn.SetActive(true);
			else
				rebetBtn.SetActive(false);

			for (int i = 0; i < betObjectBtn.Length; i++) 
			{
				betObjectBtn[i].GetComponentInParent<BetObject>().Reset();
			}

			betIconList.Clear();
			sideBetList.Clear();

			betTextObject.GetComponent<Text>().text = "0";
			winObject.GetComponent<Text>().text = "0";
			totalBet = 0;
		}

		/// <summary>
		/// The button stays disabled for 0.5 s, so a second click cannot reverse the panel in the
		/// middle of an animation.
		/// </summary>
		public void ExpandAndHidePanel()
		{
			expandBtn.interactable = false;
			
			isShow = !isShow; 
			if (isShow) 
			{
				betPanel.GetComponent<Animator> ().Play ("Show");
				StartCoroutine (OnButtonFinishAction (expandBtn, 0.5f, true));
			} 
			else 
			{
				betPanel.GetComponent<Animator> ().Play ("Hide");
				StartCoroutine (OnButtonFinishAction (expandBtn, 0.5f, true));
			}
		}

		public void EnableBetDim(bool isShow = true)
		{
			for (int i = 0; i < betDimImg.Length; i++) 
			{
				betDimImg[i].SetActive (isShow);
			}
		}
		
		/// <summary>
		/// An empty selection returns false without calling the controller. Otherwise the stakes
		/// are sent first and then copied into the last lists.
		/// </summary>
		private bool CollectThenPlaceBet()
		{
			if(betIconList.Count == 0 && sideBetList.Count == 0)
			{
				return false;
			}
			
			gameController.PlaceBet(betIconList, sideBetList);
			//use for rebet button
			lastBetIconList = new List<GameData.BetIconData> (betIconList);
			lastSideBetList = new List<GameData.SideBetData> (sideBetList);
			
			return true;
		}
		
		/// <summary>
		/// Example: stakes of 100, 1000 and 10 give a label of "1,110" and set totalBet to 1110.
		/// </summary>
		private void UpdateBetAmountTxt()
		{
			int total = 0;
			foreach (GameData.BetIconData data in betIconList) {
				total += data.Value;
			}
			
			foreach (GameData.SideBetData data in sideBetList) {
				total += data.Value;
			}
			
			betTextObject.GetComponent<Text>().text = total.ToString("###,###,##0");
			totalBet = total;
		}
		
		/// <summary>
		/// Restores the button after the given delay in seconds; ExpandAndHidePanel uses it to
		/// cover the show and hide animations.
		/// </summary>
		private IEnumerator OnButtonFinishAction(Button btn, float length, bool isPlay)
		{
			yield return new WaitForSeconds(length);
			
			btn.interactable = true;
		}

		/// <summary>
		/// Returns the unit selector to index 0 (stake 10), zeroes the totals and labels, and
		/// resets every bet object.
		/// </summary>
		private void ResetPlayerBetInfo()
		{
			unitClick = 0;
			totalBet = 0;
			targetBet = betList[unitClick];
			unitBet.transform.Find("Unit100").GetComponent<Image>().sprite = betAmounts[unitClick];
			betTextObject.GetComponent<Text>().text = "0";
			winObject.GetComponent<Text>().text = "0";

			for (int i = 0; i < betObjectBtn.Length; i++) 
			{
				betObjectBtn[i].GetComponentInParent<BetObject>().Reset();
			}
		}

		/// <summary>
		/// Sets the CanvasGroup and each control. Enabling reassigns icons and undims each object;
		/// disabling greys the unit image to half brightness and dims each object.
		/// </summary>
		public void EnableBetState(bool isEnable = true)
		{
			betPoolPanel.GetComponent<CanvasGroup>().interactable = isEnable;
			//add new feature: dark bet panel when game is playing;
			if (isEnable) 
			{
				//unit button + image
				unitBet.GetComponent<Button>().interactable = true;
				unitBet.transform.Find("Unit100").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
				
				comfirmBetBtn.GetComponent<Button>().interactable = true;
				clearBtn.GetComponent<Button>().interactable = true;
				rebetBtn.GetComponent<Button>().interactable = true;

				for (int i = 0; i < mkBetObjects.Length; i++) {
					mkBetObjects [i].GetComponent<BetObject> ().AssignIcon ();
					mkBetObjects [i].GetComponent<BetObject> ().DimImage ().SetActive (false);
					mkBetObjects [i].GetComponent<BetObject> ().ActiveButtonInteract (true);
				}
			}
			else
			{
				//unit button + image
				unitBet.GetComponent<Button>().interactable = false;
				unitBet.transform.Find("Unit100").GetComponent<Image>().color = new Color (0.5f, 0.5f, 0.5f, 1f);
				
				comfirmBetBtn.GetComponent<Button>().interactable = false;
				clearBtn.GetComponent<Button>().interactable = false;
				rebetBtn.GetComponent<Button>().interactable = false;
				for (int i = 0; i <  mkBetObjects.Length; i++) 
				{
					mkBetObjects [i].GetComponent<BetObject> ().DimImage ().SetActive (true);
					mkBetObjects[i].GetComponent<BetObject> ().ActiveButtonInteract (false);
				}
			}
		}
		/// <summary>
		/// Updates isShow as well as playing the animation, so the next expand click toggles from
		/// the correct state.
		/// </summary>
		public void DisplayBetPanel(bool isDisplay = true) {
			if (isDisplay) {
				isShow = true;
				betPanel.GetComponent<Animator> ().Play ("Show");
			}
			else {
				isShow = false;
				betPanel.GetComponent<Animator> ().Play ("Hide");
			}
		}

		/// <summary>
		/// A non-null login player name replaces the name argument.
		/// </summary>
		public void PlayerInfo(string name, double balance, int roundNum)
		{
			if (Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.playerName != null) {
				name = Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.playerName;
			}
			playerName.GetComponent<Text>().text = name;
			roundCount.GetComponent<Text> ().text = roundNum.ToString();
			playerBalance.GetComponent<Text>().text = balance.ToString("###,###,##0");
		}

		//balance - totalwin during animation!
		public void UpdateBalanceOnBetSuccess(double balance)
		{
			playerBalance.GetComponent<Text>().text = balance.ToString("###,###,##0");
		}
		
		//in result state
		public void UpdateBalanceWin(double balance, double totalWin = 0)
		{
			winObject.GetComponent<Text>().text = totalWin.ToString("###,###,##0");
			
			LeanTween.delayedCall(winObject, 3f, () => {
				AmountTweenAnimation(balance, totalWin);
			});
		}
		
		/// <summary>
		/// balance is the post-win value, so the animation starts from balance minus totalWin.
		/// Example: balance 5,000, win 1,200. The balance starts at 3,800 and is 4,400 halfway
		/// while the win label shows 600; over 1 s the balance ends at 5,000 and the win at 0.
		/// </summary>
		private void AmountTweenAnimation(double balance, double totalWin)
		{
			double previousBalamce = balance - totalWin;
			
			// The coin loop plays only for a non-zero win; the win tween's completion stops it.
			if (totalWin != 0) {
				audioManager.PlayCoinSfx (audioManager.clip.coinLoopSfx, true);
			}
			
			LeanTween.value (winObject, 1f, 0, 1f).setOnUpdate ((float modifier) => {
				winObject.GetComponent<Text>().text = (modifier * totalWin).ToString("###,###,###,##0");
			}).setOnComplete(()=>{
				audioManager.StopCoinSourceSfx();
			});


			LeanTween.value (playerBalance, 0, 1f, 1f).setOnUpdate ((float modifier) => {
				playerBalance.GetComponent<Text>().text = ((previousBalamce + modifier * totalWin)).ToString("###,###,###,##0");
			});
		}


		/// <summary>
		/// Every result object is undimmed. Only objects the player bet on play their animation,
		/// named "&lt;name&gt;Trigger", for example icon 22 plays "RedKidTrigger".
		/// </summary>
		public void ActivateIconBetAnimation(GameData gameData)
		{
			for (int j = 0; j < gameData.resultIconList.Count; j++) 
			{
				int icon = gameData.resultIconList[j].Icon;
				string betIconID = gameData.resultIconList[j].Icon.ToString();
				
				var betObject = betObjectDictionary [betIconID].GetComponent<BetObject>();
				betObjectDictionary [betIconID].GetComponent<BetObject>().DimImage().SetActive(false);

				if (betObject != null && betObject.hasBet)
				{
					betObject.DimImage().SetActive(false);
					betObject.GetComponent<Animator>().Play(IconName(icon) + "Trigger");
				}
			}
		}
		/// <summary>
		/// sideBet is a dictionary key such as "B", and its trigger would be "BankTrigger". The
		/// animation plays only when resultPlayerSideBet is positive.
		/// </summary>
		public void ActivateSideBetAnimation(GameData gameData, string sideBet)
		{
			string currSideBet = SideBetName (sideBet);
			betObjectDictionary [sideBet].GetComponent<BetObject> ().DimImage ().SetActive (false);
			if (gameData.resultPlayerSideBet > 0) {
				betObjectDictionary [sideBet].GetComponent<Animator> ().Play (currSideBet + "Trigger");
			}			
		}


		/// <summary>
		/// Groups IDs by their tens digit. Any other ID logs an error and returns an empty name,
		/// which makes the trigger just "Trigger".
		/// </summary>
		private string IconName(int iconId)
		{
			var iconName = "";
			switch(iconId)
			{
			case 11:
			case 12: 
			case 13: 
				iconName = "WuKong";
				break;
				
			case 21: 
			case 22: 
			case 23: 
				iconName =  "RedKid";
				break;
				
			case 31: 
			case 32: 
			case 33: 
				iconName =  "ShaSheng";
				break;
				
			case 41: 
			case 42: 
			case 43: 
				iconName  = "BullKing";
				break;
				
			default:
				Debug.LogError("icon id cant be null");
				break;
			}
			return iconName;
		}
		
		/// <summary>
		/// Maps "B", "T" and "P" to names; any other value logs an error and returns an empty
		/// string.
		/// </summary>
		private string SideBetName(string sideBetType)
		{
			var sideBetName = "";
			if(sideBetType == "B")
				sideBetName =  "Bank";
			
			else if(sideBetType == "T")
				sideBetName = "Tie";
			
			else if(sideBetType == "P")
				sideBetName = "Player";
			
			else 
				Debug.LogError("Side bet type should not be null or blank!");
			
			return sideBetName;
		}

		/// <summary>
		/// Writes each payout into its object's pay label. Every icon and type in gameData must
		/// exist as a dictionary key.
		/// </summary>
		private void AssignPayRate(GameData gameData)
		{
			List<GameData.BetIconData> iconDataList = gameData.payoutList;
			List<GameData.SideBetData> sideBetDataList = gameData.sideBetList;
			
			if(betObjectDictionary != null)
			{
				for (int i = 0; i < iconDataList.Count; i++) {
					betObjectDictionary [iconDataList [i].Icon.ToString ()].GetComponent<BetObject> ().PayTxt ().text = iconDataList [i].Payout.ToString ();
				}

				for (int x = 0; x < sideBetDataList.Count; x++) {
					betObjectDictionary [sideBetDataList [x].Type].GetComponent<BetObject> ().PayTxt ().text = sideBetDataList [x].Payout.ToString ();
				}
			}
		}
		#endregion

		#region OnState
		/// <summary>
		/// Ready starts a new round: the confirm flag is cleared, pay rates are refreshed and the
		/// stakes are reset.
		/// </summary>
		private void OnGameControllerState(MonkeyKingGameState state, GameData gameData)
		{
			if(state == MonkeyKingGameState.Ready)
			{
				hasBetForCurrentRound = false;
				AssignPayRate(gameData);
				ResetBetPanel();
			}
		}
		
		/// <summary>
		/// Positive ticks are ignored. At 0, betting closes and unconfirmed stakes are placed
		/// automatically. At -1, the panel hides.
		/// </summary>
		private void OnTimeUp(int time)
		{
			if(time > 0)
				return;

			if(time == 0) //bet time up
			{
				EnableBetState(false);
				
				if(!hasBetForCurrentRound)
				{
					CollectThenPlaceBet();
				}
			}
			
			if(time == -1) //end for a min
			{
				DisplayBetPanel(false);
			}
		}
		
		/// <summary>
		/// The CN locale picks spriteCN and every other locale uses spriteEN.
		/// </summary>
		public void ChangeLanguage(LanguageData manager)
		{
			roundTitleTxt.GetComponent<Text>().text = manager.ac_0001_BetPanel_round;
			LocaleCode locale = LanguageManager.Locale;
			if (locale == LocaleCode.CN) {
				betImg.GetComponent<Image>().sprite = spriteCN[0];
				winImg.GetComponent<Image>().sprite = spriteCN[1];
				unitBet.GetComponent<Image>().sprite = spriteCN[2];
				comfirmBetBtn.GetComponent<Image>().sprite = spriteCN[3];
				clearBtn.GetComponent<Image>().sprite = spriteCN[4];
				rebetBtn.GetComponent<Image>().sprite = spriteCN[5];
			} else {
				betImg.GetComponent<Image>().sprite = spriteEN[0];
				winImg.GetComponent<Image>().sprite = spriteEN[1];
				unitBet.GetComponent<Image>().sprite = spriteEN[2];
				comfirmBetBtn.GetComponent<Image>().sprite = spriteEN[3];
				clearBtn.GetComponent<Image>().sprite = spriteEN[4];
				rebetBtn.GetComponent<Image>().sprite = spriteEN[5];
			}
		}
		#endregion

		#region Private Member
		/// <summary>
		/// Starts at betList[0], matching the first unit sprite.
		/// </summary>
		private int targetBet = 10;
		private int[] betList = { 10, 100, 1000 };
		private Color betTxtColor = new Color (239f / 255f, 184f / 255f, 0);
		private UnityEngine.Events.UnityAction[] betObjectClickActions;
		/// <summary>
		/// Set by the first OnEnable, so the hold-and-fire handlers are subscribed only once.
		/// </summary>
		private bool isHoldSubscribed = false;
		#endregion
	}
}
