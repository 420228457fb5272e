/*
 * Sends repeated spin requests to the game server and tallies their net win or loss. StartLogin
 * reads the input fields and opens the socket through dataManager, and SuccessLogin swaps the
 * login panel for the running one. After StartGame, Update sends one spin at a time, with
 * isRequest blocking the next until OnReceiveResponse adds that spin's net result to totalWinLose
 * and, unless isLocal, posts the running total to BASE_URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Slot
{
    public class SlotAutoBot : MonoBehaviour
    {
        public GameObject loginObj; 
        public GameObject loginSuccess; 
        public InputField tokenInput;
        public InputField betValueInput;
        public InputField lineNumInput;
        public InputField mulitplierInput;
        public InputField botNumberInput;

        private string token;
        private int betValue;
        private int lineNum;
        private int multiplier;
        private string playerId = "";

        /// <summary>
        /// isRequest is true while a spin awaits its response; isStart is toggled by StartGame and
        /// cleared when the count runs out.
        /// </summary>
        private bool isRequest = false;
        private bool isStart = false;

        private int firstAmount;
        private int myAmount;
        private int count = 0;

        public int autoBotNumber = 0;
        public int playerWinLose = 0;

        public int freeSpinCount = 25;
        public SlotDataBotManager dataManager;

        public double totalWinLose = 0;
        public bool isLocal;

        public string BASE_URL = "https://docs.google.com/forms/d/e/FORM_ID_PLACEHOLDER/formResponse";

        void Start()
        {
            botNumberInput.text = "100";
            betValueInput.text = "1";
            lineNumInput.text = "25";
            mulitplierInput.text = "1";
        }

        public void StartLogin()
        {
            token = tokenInput.text;
            // int.Parse throws FormatException on empty or non-numeric text, before the socket is
            // opened.
            betValue = int.Parse(betValueInput.text);
            lineNum = int.Parse(lineNumInput.text);
            multiplier = int.Parse(mulitplierInput.text);
            dataManager.ConnectSocket(token);
        }

        public void SuccessLogin(string _playerId)
        {
            playerId = _playerId;
            loginObj.SetActive(false);
            loginSuccess.SetActive(true);
        }

        void Update()
        {
           
            // This check runs before the fields are re-read, so a count set by StartGame is used
            // on the next frame even if the text still says 0.
            if (!isRequest && isStart && autoBotNumber != 0)
            {
                OnRequestSpinResult();
            }

            // The text fields are re-read every frame and stay the source of truth;
            // OnRequestSpinResult writes the decremented count back so this parse keeps it.
            autoBotNumber = int.Parse(botNumberInput.text);
            betValue = int.Parse(betValueInput.text);
            lineNum = int.Parse(lineNumInput.text);
            multiplier = int.Parse(mulitplierInput.text);

        }

        public void OnRequestSpinResult()
        {
            // Counts down one spin per request; the request for the last spin is still sent after
            // isStart goes false.
            autoBotNumber--;
            botNumberInput.text = autoBotNumber.ToString();

            if (autoBotNumber == 0)
            {
                isStart = false;
            }
            count++;

            dataManager.OnRequestSpinResult(lineNum, betValue, multiplier);
            isRequest = true;
        }

        public void OnReceiveResponse(SlotSpinData data)
        {
            // Stake is bet times lines without the multiplier: bet 1, 25 lines and a win of 40 add
            // 15. Responses with freeSpinNum above 0 count a stake of 0, so the whole win is
            // added.
            double tempTotalWin = betValue * lineNum;
            if (data.freeSpinNum > 0)
            {
                tempTotalWin = 0;
            }

            double t = data.curTotalWin - tempTotalWin;
            totalWinLose += t;
            isRequest = false;
            if(!isLocal)
                StartCoroutine(Post(playerId.ToString(), betValue.ToString(), totalWinLose.ToString()));
        }

        public void ChangeMode()
        {
            Debug.LogWarning("Enter FreeSpin");
            // Requests free info with 1 and then 2, then a spin, without setting isRequest.
            dataManager.OnRequestFreeInfo(1);
            dataManager.OnRequestFreeInfo(2);
            dataManager.OnRequestSpinResult(lineNum, betValue, multiplier);
        }

        IEnumerator Post(string id, string bet, string winlose)
        {
            WWWForm form = new WWWForm();

            form.AddField("entry.2128194379", id);
            form.AddField("entry.287037317", bet);
            form.AddField("entry.149231836", winlose);

            // form.data is the encoded body; passing it to WWW sends a POST, and the coroutine
            // waits for it to finish without reading the reply.
            byte[] rawData = form.data;
            WWW www = new WWW(BASE_URL, rawData);

            yield return www;
        }

        public void StartGame()
        {
            // A count of 0 becomes 1, so starting with an empty count runs a single spin: the next
            // Update sends it and drops the count back to 0. Calling again while running stops the
            // bot.
            if (autoBotNumber == 0)
            {
                autoBotNumber = 1;
            }
            isStart = !isStart;
        }
    }
}
