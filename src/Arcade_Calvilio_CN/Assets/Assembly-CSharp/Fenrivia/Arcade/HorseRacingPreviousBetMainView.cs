/*
 * Controls the sliding panel that shows the previous bet and its result. Show and Hide jump the
 * content to one anchor and tween it to the other over 1 second, keeping the tween id so Reset can
 * cancel it when the game controller starts a new game. OnRequestBetResult writes each slot's bet
 * amount and multiplier. OnReceiveWinGameData2 updates history and totals and turns on a marker
 * for each winning position, and Reset turns all markers off again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Arcade
{
    public class HorseRacingPreviousBetMainView : MonoBehaviour
    {
        [SerializeField]
        HorseRacingMainView mainView;
        [SerializeField]
        HorseRacingHistoryMainView previousHistoryMainView;
        [SerializeField]
        GameObject previousBetContent;
        RectTransform previousBetRect;
        public RectTransform offPos;
        public RectTransform onPos;
        /// <summary>
        /// Id of the most recent tween, used only by LeanTween.cancel in Reset.
        /// </summary>
        int ltSpeed;

        public PreviousBetComponent[] previousBetComponentArr;

        [Header("Game Button")]
        public Button newOddsBtn;
        public TextMeshProUGUI totalBetTxt;
        public TextMeshProUGUI totalWinTxt;

        [System.Serializable]
        public class PreviousBetComponent
        {
            public GameObject mulObj;
            public GameObject betValObj;
            public GameObject hideObj;

            public int winner1Condition;
            public int winner2Condition;
        }

        [SerializeField]
        TextMeshProUGUI starterL;
        [SerializeField]
        TextMeshProUGUI finisherL;
        [SerializeField]
        TextMeshProUGUI sprinterL;

        /// <summary>
        /// Reset is attached to the game controller's static new game event only while this panel
        /// is enabled.
        /// </summary>
        void OnEnable()
        {
            HorseRacingGameController.OnStartNewGameEvent += Reset;
        }

        void OnDisable()
        {
            HorseRacingGameController.OnStartNewGameEvent -= Reset;
        }

        void Awake()
        {
            mainView = FindObjectOfType<HorseRacingMainView>();
            previousBetRect = previousBetContent.GetComponent<RectTransform>();
            newOddsBtn.GetComponent<Button>().onClick.AddListener(OnClickNewOdds);
        }

        void Start()
        {
            previousBetRect.anchoredPosition = offPos.anchoredPosition;
        }

        public void OnReceiveStartGame(HorseRacingArcadeBetModel data)
        {
            previousHistoryMainView.UpdateAllHistory(data.historyModel);
            previousHistoryMainView.Show(false);
        }

        /// <summary>
        /// Always starts from offPos. When isAnimate is false, the history is shown without
        /// animation and every winning marker is hidden. When it is true, as from DisplayResult,
        /// the markers stay as they are.
        /// </summary>
        public void Show(bool isAnimate)
        {
            previousBetRect.anchoredPosition = offPos.anchoredPosition;
            ltSpeed = LeanTween.move(previousBetRect, (Vector3)onPos.anchoredPosition, 1f).id;
            if (isAnimate == false)
            {
                previousHistoryMainView.Show(false);
                foreach (PreviousBetComponent item in previousBetComponentArr)
                {
                    item.hideObj.SetActive(false);
                }
            }
        }

        public void Hide()
        {
            previousBetRect.anchoredPosition = onPos.anchoredPosition;
            ltSpeed = LeanTween.move(previousBetRect, (Vector3)offPos.anchoredPosition, 1f).id;
        }

        /// <summary>
        /// Slot a receives data[a] and multiplier[a], so neither array may be longer than
        /// previousBetComponentArr.
        /// </summary>
        public void OnRequestBetResult(int[] data, HorseRacingArcadeBetModel betModel)
        {
            for (int a = 0; a < data.Length; ++a)
            {
                previousBetComponentArr[a].betValObj.GetComponent<TextMeshProUGUI>().text = data[a].ToString();
            }

            for (int a = 0; a < betModel.multiplier.Length; ++a)
            {
                previousBetComponentArr[a].mulObj.GetComponent<TextMeshProUGUI>().text = betModel.multiplier[a].ToString();
            }
            starterL.text = betModel.starter.ToString();
            finisherL.text = betModel.finisher.ToString();
            sprinterL.text = betModel.sprinter.ToString();
        }

        /// <summary>
        /// The winner positions are 1-based slot numbers, and -1 means none. Example: winnerPos2 of
        /// 4 turns on the marker of slot index 3.
        /// </summary>
        public void OnReceiveWinGameData2(HorseRacingArcadeBetModel data)
        {
            previousHistoryMainView.UpdateSingleHistory(data.winningModel);
            previousHistoryMainView.UpdateHistory();
            previousHistoryMainView.Show(true);

            Debug.Log("<color=magenta>OnReceiveWinGameData2::1::</color>" + data.winningModel.winnerPos1);
            Debug.Log("<color=magenta>OnReceiveWinGameData2::2::</color>" + data.winningModel.winnerPos2);
            Debug.Log("<color=magenta>OnReceiveWinGameData2::3::</color>" + data.winningModel.winnerPos3);

            totalBetTxt.text = data.betAmount.ToString();
            totalWinTxt.text = data.payOut.ToString();

            if (data.winningModel.winnerPos1 != -1)
            {
                previousBetComponentArr[data.winningModel.winnerPos1 - 1].hideObj.SetActive(true);
            }
            if (data.winningModel.winnerPos2 != -1)
            {
                previousBetComponentArr[data.winningModel.winnerPos2 - 1].hideObj.SetActive(true);
            }
            if (data.winningModel.winnerPos3 != -1)
            {
                previousBetComponentArr[data.winningModel.winnerPos3 - 1].hideObj.SetActive(true);
            }
        }

        /// <summary>
        /// Puts the larger number first, so (2, 5) becomes (5, 2). Returns the first slot whose
        /// conditions match that pair, or -1 if none does.
        /// </summary>
        int GetWinnerIndex(int winner1, int winner2)
        {
            if (winner2 > winner1)
            {
                int temp = winner2;
                int temp1 = winner1;
                winner1 = temp;
                winner2 = temp1;
            }

            for (int a = 0; a < previousBetComponentArr.Length; ++a)
            {
                int condition1 = previousBetComponentArr[a].winner1Condition;
                int condition2 = previousBetComponentArr[a].winner2Condition;
                if (winner1 == condition1 && winner2 == condition2)
                {
                    return a;
                }
            }

            return -1;
        }

        /// <summary>
        /// True only when both the second and the third winner positions are set.
        /// </summary>
        bool CheckHasBonus(HorseRacingArcadeBetModel data)
        {
            if(data.winningModel.winnerPos2 != -1 && data.winningModel.winnerPos3 != -1)
            {
                return true;
            }

            return false;
        }

        public void OnClickNewOdds()
        {
            mainView.OnClickNewOdds();
            Hide();
        }

        /// <summary>
        /// Cancels any slide that is still running and hides every winning marker.
        /// </summary>
        public void Reset()
        {
            LeanTween.cancel(ltSpeed);
            for (int a = 0; a < previousBetComponentArr.Length; ++a)
            {
                previousBetComponentArr[a].hideObj.SetActive(false);
            }
        }
    }
}
