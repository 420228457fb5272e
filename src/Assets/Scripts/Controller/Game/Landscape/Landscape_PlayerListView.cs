/*
 * Row showing one player's name, balance, currency flag and avatar. InsertData fills it from a
 * Baccarat_GamePlayerData, and GetSeatId identifies it by seat. The avatar downloads from its link
 * in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_PlayerListView : MonoBehaviour
    {
        [SerializeField]
        GameObject playerNameObj, flagObj, playerBalanceObj;
        [SerializeField]
        RawImage avatarObj;
        [SerializeField]
        SpriteController spriteController;

        int seatId;
        string avatarLink = "";

        public void InsertData(Baccarat_GamePlayerData playerData)
        {
            playerNameObj.GetComponent<Text>().text = playerData._userName;
            playerBalanceObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount(playerData._credit);
            seatId = playerData._seatId;
            avatarLink = playerData._avatarLink;
            flagObj.GetComponent<Image>().sprite = spriteController.CheckFlagSprite(playerData._currency);
            // Unity can't start a coroutine on an inactive object, so in that case the load waits
            // for OnEnable.
            if (!String.IsNullOrEmpty(avatarLink) && gameObject.activeInHierarchy)
            {
                StartCoroutine(LoadImage(avatarLink));
            }
        }

        private void OnEnable()
        {
            if (!String.IsNullOrEmpty(avatarLink))
            {
                StartCoroutine(LoadImage(avatarLink));
            }
        }

        /// <summary>
        /// Waits for the WWW download to finish, then applies its texture with bilinear filtering
        /// and resizes the RawImage to the texture size. The using block disposes the request.
        /// </summary>
        IEnumerator LoadImage(string url)
        {
            using (var www = new WWW(url))
            {
                yield return www;
                avatarObj.texture = www.texture;
                avatarObj.texture.filterMode = FilterMode.Bilinear;
                avatarObj.SetNativeSize();
            }
        }

        public int GetSeatId()
        {
            return seatId;
        }
    }
}
