/*
 * Fills a confirmation dialog with a message, a button caption and a currency-prefixed balance,
 * and shows or hides it by switching its GameObject on and off. Call Setup before the confirm
 * click. The click hides the panel first and then runs the callback that Setup stored, if one was
 * given.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby
{
    public class ConfirmationPanel : MonoBehaviour
    {
        [SerializeField] private Text labelText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Text playerBalanceText;

        private Action confirmButtonClickedCallback;

        public void Setup(string labelTextString, string confirmButtonLabelString, Action confirmButtonClickedCallback, double playerBalance = 0){
            labelText.text = labelTextString;
            // The balance uses an unformatted double.ToString(), so 1500.5 appears as the currency
            // name, a space, then 1500.5; when omitted it shows 0.
            playerBalanceText.text = DataManager.Instance.currencyName + " " + playerBalance.ToString();
            // The caption is written only when the button has a Text child; otherwise the existing
            // label stays.
            if (confirmButton.GetComponentInChildren<Text>() != null){ 
                confirmButton.GetComponentInChildren<Text>().text = confirmButtonLabelString;
            }
            this.confirmButtonClickedCallback = confirmButtonClickedCallback;
        }

        public void ConfirmButtonClicked(){
            HidePanel();

            if (confirmButtonClickedCallback != null) {
                confirmButtonClickedCallback();
            }
        }

        public void ShowPanel(){
            gameObject.SetActive(true);
        }

        public void HidePanel(){
            gameObject.SetActive(false);
        }
    }
}
