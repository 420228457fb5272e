/*
 * Shows tournament bonus rewards per position for a given player count, redrawing only when the
 * values change. RefreshRewardData asks the TournamentHandler passed to Setup for one reward array
 * per configured position. It compares that set with the previous one and, on any difference,
 * updates the item visibility and counts. If hidden, the panel is shown, kept up for
 * appearDuration, then hidden again. ResetShowState clears the shown flag so a later change can
 * show it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentRewardPanelController : MonoBehaviour
    {
        [SerializeField] private NodePositionProperties[] nodeProperties;
        [SerializeField] private float appearDuration;
        [SerializeField] private ValbeTia.Utils.UI.UITransitionHandler transitionHandler;
        [SerializeField] private GameObject holderObject;
        [SerializeField] private Text playerCountText;

        /// <summary>
        /// The reward arrays from the last applied refresh, one per nodeProperties entry. They are
        /// null until the first refresh that passes the equality check.
        /// </summary>
        private int[][] lastDatas;
        private bool showed;

        private TournamentHandler tournamentHandler;
        
        public void Setup(TournamentHandler tournamentHandler)
        {
            this.tournamentHandler = tournamentHandler;
        }

        public void RefreshRewardData(int playerCount)
        {
            // Without Setup, refreshes are ignored entirely, including the player count text.
            if (tournamentHandler == null)
            {
                return;
            }

            int[][] currentData = new int[nodeProperties.Length][];
            playerCountText.text = playerCount.ToString();
            for (int i = 0; i < nodeProperties.Length; i++)
            {
                currentData[i] = tournamentHandler.GetBonusRewards(nodeProperties[i].position, playerCount);
            }

            // Unchanged data is neither redrawn nor shown again; the player count text above is
            // still updated.
            if (IsDataEquals(currentData))
            {
                return;
            }

            for (int i = 0; i < currentData.Length; i++)
            {
                for (int j = 0; j < currentData[i].Length; j++)
                {
                    // Reward entries beyond the configured nodes are ignored. Nodes beyond the
                    // array's length keep their previous state.
                    if (j >= nodeProperties[i].nodeProperties.Length)
                    {
                        break;
                    }

                    // A zero reward hides its item. Other values show with at least two digits,
                    // e.g. 5 becomes "05" and 123 stays "123".
                    if (currentData[i][j] == 0)
                    {
                        nodeProperties[i].nodeProperties[j].item.SetActive(false);
                    }
                    else
                    {
                        nodeProperties[i].nodeProperties[j].item.SetActive(true);
                        nodeProperties[i].nodeProperties[j].countText.text = currentData[i][j].ToString("D2");
                    }
                }
            }

            // If the panel is already up, changed data updates it in place without restarting the
            // show and hide cycle.
            if (!showed)
            {
                holderObject.SetActive(true);
                transitionHandler.Show(StartPendingHide);
                showed = true;
            }

            lastDatas = currentData;
        }

        /// <summary>
        /// Compares element by element. A null lastDatas or any length difference counts as
        /// changed.
        /// </summary>
        private bool IsDataEquals(int[][] currentDatas)
        {
            if (lastDatas == null)
            {
                return false;
            }

            if (currentDatas.Length != lastDatas.Length)
            {
                return false;
            }

            for (int i = 0; i < currentDatas.Length; i++)
            {
                if (currentDatas[i].Length != lastDatas[i].Length)
                {
                    return false;
                }

                for (int j = 0; j < currentDatas[i].Length; j++)
                {
                    if (currentDatas[i][j] != lastDatas[i][j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs as the show transition's completion callback, so the appearDuration wait starts
        /// after the panel is fully shown.
        /// </summary>
        private void StartPendingHide()
        {
            StartCoroutine(PendingHide());
        }

        private IEnumerator PendingHide()
        {
            yield return new WaitForSeconds(appearDuration);
            transitionHandler.Hide(ResetShowState);
        }

        private void ResetShowState()
        {
            showed = false;
            holderObject.SetActive(false);
        }

        [System.Serializable]
        public class NodePositionProperties
        {
            public int position;
            public NodeProperties[] nodeProperties;

            [System.Serializable]
            public class NodeProperties
            {
                public int giftType;
                public GameObject item;
                public Text countText;
            }
        }
    }
}
