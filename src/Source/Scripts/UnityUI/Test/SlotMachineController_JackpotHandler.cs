/*
 * Gives the slot machine controller one object for driving the jackpot UI, backed by a serialized
 * JackpotController. Setup passes the panel, top bar and bet limits to that controller and keeps
 * the JackpotData it returns. The other methods forward bet, icon, slot id and visibility changes
 * to the controller. ApplyData packs the four tier amounts and winner lists into TypeData entries,
 * hands them to the controller, then raises Jackpot_JackpotStatusUpdated. Setup has to run before
 * ApplyData, because the event carries the object Setup stored, which is null until then.
 */
using System;
using System.Collections.Generic;
using DrataVik.Slot;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController
    {
        [Serializable]
        public class JackpotHandler : FlowExecutor
        {
            [SerializeField]
            private bool jackpotEnabled;

            [SerializeField]
            private JackpotController jackpotController;

            /// <summary>
            /// Reference returned by jackpotController.Setup; ApplyData sends this same reference
            /// with its status event, so it stays null until Setup has run.
            /// </summary>
            private JackpotData jackpotData;

            public void Setup(JackpotPanelController panelController, JackPotTopBarController topBarController,
                long maxAvailableBet,
                long totalBet, Sprite iconSprite)
            {                
                jackpotData = jackpotController.Setup(panelController, topBarController, maxAvailableBet, totalBet);
                // The icon goes through the same path SetIconSprite uses, and only after the
                // controller has been set up.
                SetIconSprite(iconSprite);
            }
            
            public void SetSlotId(string slotId)
            {
                jackpotController.SetSlotId(slotId);
            }

            public void SetIconSprite(Sprite sprite)
            {
                jackpotController.ApplyIconSprite(sprite);
            }

            public void UpdateMaxBetAmount(long amount)
            {
                jackpotController.SetMaxBet(amount);
            }

            public void UpdateCurrentBetAmount(long amount)
            {
                // The amount is boxed into a one-element object array, which is the argument shape
                // BetAmountUpdated takes.
                jackpotController.BetAmountUpdated(new object[] { amount });
            }

            public void ApplyData(long grand, long major, long minor, long mini,
                List<JackpotWinnerData> grandWinners,
                List<JackpotWinnerData> majorWinners,
                List<JackpotWinnerData> minorWinners,
                List<JackpotWinnerData> miniWinners)
            {
                // Entries go to the controller in the order Grand, Major, Minor, Mini, and each
                // pairs a tier amount with that tier's winner list.
                JackpotData.TypeData[] datas = new[]
                {
                    new JackpotData.TypeData(JackpotCategory.Grand, grand, grandWinners),
                    new JackpotData.TypeData(JackpotCategory.Major, major, majorWinners),
                    new JackpotData.TypeData(JackpotCategory.Minor, minor, minorWinners),
                    new JackpotData.TypeData(JackpotCategory.Mini, mini, miniWinners)
                };
                jackpotController.ApplyData(datas);
                
                // Raised only after the controller has the new values; the payload is the
                // jackpotData reference kept from Setup, not the datas array built above.
                TriggerEvent(SlotMachineEvent.Jackpot_JackpotStatusUpdated, jackpotData);
            }

            public void ToggleJackpotPanel()
            {
                jackpotController.ToggleJackpotPanel();
            }

            public void AttempHide()
            {
                jackpotController.AttempHidePanel();
            }

            public void SetTopBarInteractable(bool interactable)
            {
                jackpotController.SetTopBarInteractable(interactable);
            }

            public void SetTopBarActive(bool active)
            {
                jackpotController.SetTopBarActive(active);
            }
        }
    }
}
