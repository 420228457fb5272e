/*
 * Runs a top bar UI. It shows the user name, slides the coin balance and total jackpot numbers,
 * and routes button clicks. Each TopBarButton reports a click to the nested TopBarButtonHandler,
 * which forwards it to the controller's ButtonClicked, and that method notifies the registered
 * responders. Setup must supply the responders, because until then clicks are dropped. A button
 * marked dormant is skipped by every enable change, so it keeps whatever interactable state it had
 * when it was marked. The event-style methods unbox their object array elements directly, so a
 * wrongly typed element throws.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.TopBar
{
    public class TopBarController : MonoBehaviour
    {
        [SerializeField]
        private TopBarButtonHandler topBarButtonHandler;

        [SerializeField]
        private Text userNameText;
        [SerializeField]
        private UITextNumberSlider coinsBalanceTextSlider;
        [SerializeField]
        private UITextNumberSlider totalJackpotTextSlider;

        private ButtonCallbackSetupProperties[] buttonResponders;
        private Action<TopBarButtonType> buttonClickedCallback;

        /// <summary>
        /// Only the first jackpot update checks the winner data. Later updates never undo the
        /// dormant state, so only SetButtonDormant(false, Jackpot) clears it.
        /// </summary>
        private bool firstJackpotDataEvaluation = true;

        /// <summary>
        /// The handler's Setup creates its dormant list, so calling any enable or dormant method
        /// before this Awake would throw a NullReferenceException.
        /// </summary>
        private void Awake()
        {
            if (totalJackpotTextSlider != null)
            {
                totalJackpotTextSlider.SetTextComponentValue(0.ToString());
            }

            topBarButtonHandler.Setup(ButtonClicked);
        }

        public void Setup(ButtonCallbackSetupProperties[] buttonResponders, Action<TopBarButtonType> buttonClickedCallback)
        {
            this.buttonResponders = buttonResponders;
            this.buttonClickedCallback = buttonClickedCallback;
        }

        public void EnterCrucialMode(object[] parameters)
        {

        }

        public void ExitCrucialMode(object[] parameters)
        {

        }

        /// <summary>
        /// parameters[1] must be a boxed double. Converting it to long truncates toward zero, so
        /// 1234.9 becomes 1234. The balance is written immediately instead of being slid.
        /// </summary>
        public void LoggedIn(object[] parameters)
        {
            TopInfoIntegration((string)parameters[0], (long)((double)parameters[1]));
        }

        public void SetUserName(string text)
        {
            userNameText.text=text;
        }

        /// <summary>
        /// The total always slides on every update. Only the first update decides whether the
        /// Jackpot button stays usable.
        /// </summary>
        public void JackpotDataUpdated(object[] parameters)
        {
            JackpotData data = (JackpotData)parameters[0];
            totalJackpotTextSlider.SlideNumber(data.TotalJackpot);

            if (firstJackpotDataEvaluation)
            {
                // The button is disabled before it is marked dormant. Once it is dormant,
                // ExecuteSetButtonEnable ignores it, so reversing these two calls would leave it
                // interactable.
                if (!HasSufficientJackpotWinnerData(data.typeDatas))
                {
                    topBarButtonHandler.SetButtonsEnable(false, TopBarButtonType.Jackpot);
                    topBarButtonHandler.SetButtonDormant(TopBarButtonType.Jackpot, true);
                }

                firstJackpotDataEvaluation = false;
            }
        }

        public void CoinBalanceUpdated(object[] parameters)
        {
            // parameters[0] must be exactly a boxed long. A boxed int or double fails to unbox.
            coinsBalanceTextSlider.SlideNumber((long)parameters[0]);
        }

        public void SetButtonsEnable(bool toEnable)
        {
            topBarButtonHandler.SetButtonsEnable(toEnable);
        }

        public void SetButtonsEnable(bool toEnable, params TopBarButtonType[] buttonIdentifiers)
        {
            topBarButtonHandler.SetButtonsEnable(toEnable, buttonIdentifiers);
        }

        public void SetButtonDormant(bool toDormant, TopBarButtonType targetButton)
        {
            topBarButtonHandler.SetButtonDormant(targetButton, toDormant);
        }

        /// <summary>
        /// The int is cast to the enum without checking that it is a defined value.
        /// </summary>
        public void SetButtonDormant(int targetButtonType)
        {
            topBarButtonHandler.SetButtonDormant((TopBarButtonType)targetButtonType, true);
        }

        /// <summary>
        /// The user name label is null-checked, but the coin slider is not.
        /// </summary>
        private void TopInfoIntegration(string username = null, long totalCoins = -9223372036854775807L)
        {
            if (userNameText != null)
                userNameText.text = username;

            UpdateCoinBalance(totalCoins, true);
        }

        private void UpdateCoinBalance(long totalCoins, bool immediate = false)
        {
            if (immediate)
            {
                coinsBalanceTextSlider.SetTextComponentValue(totalCoins.ToString());
            }

            else
            {
                coinsBalanceTextSlider.SlideNumber(totalCoins);
            }
        }

        /// <summary>
        /// Responders run in array order. For example, with [Shop, Jackpot] and a Jackpot click,
        /// Shop's hideCallback runs first and then Jackpot's callback. Every entry whose type
        /// matches fires its callback, and a null callback on a matching entry throws. The outer
        /// callback runs only when responders are set.
        /// </summary>
        private void ButtonClicked(TopBarButtonType buttonType)
        {
            if (buttonResponders != null)
            {
                for (int i = 0; i < buttonResponders.Length; i++)
                {
                    if (buttonResponders[i].buttonType == buttonType)
                    {
                        buttonResponders[i].callback.Invoke();
                    }
                    else
                    {
                        if (buttonResponders[i].hideCallback != null)
                        {
                            buttonResponders[i].hideCallback.Invoke();
                        }
                    }
                }

                if(buttonClickedCallback != null)
                {
                    buttonClickedCallback.Invoke(buttonType);
                }
            }
        }

        /// <summary>
        /// Returns true only if some Mini entry has at least 4 winners. For example, 3 winners
        /// gives false and 4 gives true. A null array or an array with no Mini entry returns false.
        /// </summary>
        private bool HasSufficientJackpotWinnerData(JackpotData.TypeData[] datas)
        {
            if (datas == null)
            {
                return false;
            }

            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].type == JackpotCategory.Mini)
                {
                    if (datas[i].winnerData.Count > 3)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Pairs a button type with the action it triggers and an optional action to run when a
        /// different button is clicked.
        /// </summary>
        public class ButtonCallbackSetupProperties
        {
            public TopBarButtonType buttonType;
            public Action callback;
            public Action hideCallback;

            public ButtonCallbackSetupProperties(TopBarButtonType buttonType, Action callback, Action hideCallback)
            {
                this.buttonType = buttonType;
                this.callback = callback;
                this.hideCallback = hideCallback;
            }
        }

        [System.Serializable]
        public class TopBarButtonHandler
        {
            [SerializeField]
            private Properties[] propertieses;

            private Action<TopBarButtonType> buttonClickedCallback;

            /// <summary>
            /// Buttons in this list keep their current interactable state through every
            /// SetButtonsEnable call. SetButtonDormant keeps the list free of duplicates.
            /// </summary>
            private List<TopBarButtonType> dormantedButtonList;

            public void Setup(Action<TopBarButtonType> buttonClickedCallback)
            {
                dormantedButtonList = new List<TopBarButtonType>();

                this.buttonClickedCallback = buttonClickedCallback;

                // Every configured button receives its own type and this handler's ButtonClicked,
                // so clicks arrive tagged with their type.
                for (int i = 0; i < propertieses.Length; i++)
                {
                    propertieses[i].buttonControl.Setup(propertieses[i].buttonType, ButtonClicked);
                }
            }

            /// <summary>
            /// Calling this repeatedly with the same arguments is harmless in both directions.
            /// Adding or removing a dormant type does not change the button's current interactable
            /// state.
            /// </summary>
            public void SetButtonDormant(TopBarButtonType targeType, bool toDormant)
            {
                if (toDormant)
                {
                    if (!dormantedButtonList.Contains(targeType))
                    {
                        dormantedButtonList.Add(targeType);
                    }
                }

                else
                {
                    if (dormantedButtonList.Contains(targeType))
                    {
                        dormantedButtonList.Remove(targeType);
                    }
                }
            }

            public void SetButtonsEnable(bool toEnable)
            {
                for (int i = 0; i < propertieses.Length; i++)
                {
                    ExecuteSetButtonEnable(propertieses[i], toEnable);
                }
            }

            /// <summary>
            /// Each identifier matches every Properties entry of that type. Identifiers with no
            /// matching entry are silently ignored.
            /// </summary>
            public void SetButtonsEnable(bool toEnable, params TopBarButtonType[] buttonIdentifier)
            {
                for (int i = 0; i < buttonIdentifier.Length; i++)
                {
                    for (int j = 0; j < propertieses.Length; j++)
                    {
                        if (propertieses[j].buttonType == buttonIdentifier[i])
                        {
                            ExecuteSetButtonEnable(propertieses[j], toEnable);
                        }
                    }
                }
            }

            /// <summary>
            /// Showing or hiding a button works directly on its GameObject and does not consult the
            /// dormant list, unlike the enable methods.
            /// </summary>
            public void SetButtonsActivate(bool toActivate, params TopBarButtonType[] buttonIdentifier)
            {
                for (int i = 0; i < buttonIdentifier.Length; i++)
                {
                    for (int j = 0; j < propertieses.Length; j++)
                    {
                        if (propertieses[j].buttonType == buttonIdentifier[i])
                        {
                            propertieses[j].buttonControl.gameObject.SetActive(toActivate);
                        }
                    }
                }
            }

            /// <summary>
            /// The dormant check is the only place where dormancy takes effect.
            /// </summary>
            private void ExecuteSetButtonEnable(Properties targetButton, bool enable)
            {
                if (dormantedButtonList.Contains(targetButton.buttonType))
                {
                    return;
                }

                targetButton.buttonControl.ButtonReference.interactable = enable;
            }

            /// <summary>
            /// This forwards to the controller's ButtonClicked, which was supplied in Awake.
            /// </summary>
            private void ButtonClicked(TopBarButtonType buttonType)
            {
                if(buttonClickedCallback != null)
                {
                    buttonClickedCallback.Invoke(buttonType);
                }
            }

            [Serializable]
            public class Properties
            {
                public TopBarButtonType buttonType;
                public TopBarButton buttonControl;
            }
        }
    }
}
