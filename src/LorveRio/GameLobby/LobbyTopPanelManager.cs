/*
 * Drives the lobby's top bar: it shows the player's coin and currency balances, name and the
 * summed jackpot, and briefly fades in a coin-to-currency conversion popup. SetupUserData stores
 * the PlayerData that UpdatePlayerBalance and the popup text later read, so it must run first.
 * Start wires the convert button and finds the audio manager that ShowConversionPopUp uses. Each
 * balance update is passed on to every callback added through RegisterBalanceUpdatedCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using static ValbeTia.SlotMachine.OneSGameServer;


namespace ValbeTia.Lobby {
    public class LobbyTopPanelManager : MonoBehaviour {
        [Header("UI Container")]
        public Text coinBalanceText;
        public Text currBalanceText;
        public Text totalJackpotText;
        public Text conversionValueText;
        public Text userNameText;

        public tk2dTextMesh curFont;

        [Header("UI Button")]
        public Button playerProfileButton;
        public Button coinConvertButton;

        public CanvasGroup conversionPopUp;

        private long totalJackpot;

        [SerializeField]
        private PlayerData playerData;

        private NewLobbyAudioManager audioManager;

        private Dictionary<string, JackpotData> jackpotDataDictionary;
        private GameServer[] jackpotDataKeys;

        private Action<double> onBalanceUpdated;

        /// <summary>
        /// Callbacks stack with +=, so registering the same delegate twice makes it run twice per
        /// update.
        /// </summary>
        public void RegisterBalanceUpdatedCallback(Action<double> onBalanceUpdated) {
            this.onBalanceUpdated += onBalanceUpdated;
        }

        void Start() {
            coinConvertButton.onClick.AddListener(ShowConversionPopUp);
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
        }

        public void SetupUserData(PlayerData data) {
            playerData = data;
            if (playerData != null) {

                coinBalanceText.text = playerData.CoinBalance.ToString();
                currBalanceText.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString("###,###,###,##0.00");

                userNameText.text = playerData.Username;
                curFont.text = playerData.Currency;
            }
        }

        public void UpdatePlayerBalance(double balance) {
            double curBalance = 0;
            coinBalanceText.text = balance.ToString();
            // Converts coins to currency at the stored rate per 100 coins, e.g. 500 coins at a
            // rate of 2 gives 10.00.
            curBalance = balance * DataManager.Instance.currencyRate / 100;
            playerData.CurrencyBalance = curBalance;
            playerData.CoinBalance = balance;

            currBalanceText.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString("###,###,###,##0.00");

            if (onBalanceUpdated != null) {
                onBalanceUpdated(balance);
            }
        }

        public void SetupJackpotData(Dictionary<string, JackpotData> jackpotDatas) {
            jackpotDataDictionary = jackpotDatas;
            // Reset before summing so repeated calls replace the total rather than add to it.
            totalJackpot = 0;
            foreach (var eachjack in jackpotDataDictionary) {
                // Each jackpot is cut to a whole number before adding, so 10.7 and 5.6 sum to 15,
                // not 16.
                totalJackpot += (long)eachjack.Value.TotalJackpot;
            }

            totalJackpotText.text = totalJackpot.ToString("###,###,###,##0");
        }

        public void ShowConversionPopUp() {
            audioManager.PlaySfx(audioManager.generalClick);

            if (playerData != null) {				
                // The text states what 100 coins are worth in the player's currency.
                conversionValueText.text = 100 + " " + LanguageManager.CurrentLocaleData().titleCoins + " : "
																			+ playerData.Currency + " "
																			+ playerData.ExchangeRate.ToString("###,###,###,##0.00");
            }

            // Stops any fade still running on the popup so a new click does not fight it.
            LeanTween.cancel(conversionPopUp.gameObject);
            LeanTween.value(conversionPopUp.gameObject, 0, 1, 0.1f).setOnUpdate(delegate (float value) {
                OnOffPopUp(value);
            });

            StartCoroutine(DisableConversionPopUp());
        }

        private IEnumerator DisableConversionPopUp() {
            // After a 0.1 second fade-in, the popup stays fully shown for 3 seconds, then fades
            // out over 2 seconds.
            yield return new WaitForSeconds(3f);

            LeanTween.value(conversionPopUp.gameObject, 1, 0, 2f).setOnUpdate(delegate (float value) {
                OnOffPopUp(value);
            });
        }

        public void OnOffPopUp(float alphaValue) {
            conversionPopUp.alpha = alphaValue;
        }
    }
}
