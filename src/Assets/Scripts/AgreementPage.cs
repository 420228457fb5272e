/*
 * Shows a currency notice panel at its configured position once per fresh login, filling its texts
 * from language data with the current currency name and rate. Start either dismisses it at once
 * for a non-fresh login or wires the OK button and registers for language updates. Dismissing
 * destroys the panel and clears the fresh-login flag so later loads skip it.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class AgreementPage : MonoBehaviour, ILanguageManager
    {
        public GameObject okButton;
        public EasyFontTextMesh title;
        public EasyFontTextMesh message1;
        public EasyFontTextMesh message2;

        [SerializeField] private Vector3 appearPosition;

        // Use this for initialization
        void Start ()
        {
            ShowPage();
            if (!DataManager.Instance.isFreshLogin)
            {
                Debug.Log("this is not a fresh login, so we're not going to display this agreement thing.");
                HideAndGoToNext();
                return;
            }
            okButton.GetComponent<tk2dUIItem>().OnClick += ButtonPressed;
            LanguageManager.Register(this);
        }

        private void ShowPage()
        {
            //for this game, we only need to move it to appear position.
            transform.localPosition = appearPosition;
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Rounds the rate to two decimals before formatting, so 31.456 becomes 31.46 and a
            // rate of 1234.5 prints as 1,234.50.
            string displayRate = (Mathf.Round(DataManager.Instance.currencyRate * 100f) / 100f).ToString("###,###,###,##0.00");

            title.Text = data.titleCurrencyNotice;
            message1.Text = data.titleCurrencyContent01;
            message2.Text = data.titleCurrencyContent02 + " " + DataManager.Instance.currencyName + " " + displayRate;
            okButton.GetComponentInChildren<EasyFontTextMesh>().Text = data.titleOkay;
        }

        private void ButtonPressed()
        {
            HideAndGoToNext();
        }

        private void HideAndGoToNext()
        {
            Destroy(gameObject);
            // Destroy is deferred to the end of the frame, so the flag update and the call below
            // still run.
            DataManager.Instance.isFreshLogin = false; 
            CheckToShowAnnouncement();
        }

        private void CheckToShowAnnouncement()
        {
        }

        private void ShowAnnouncement()
        {
        }
    }
}
