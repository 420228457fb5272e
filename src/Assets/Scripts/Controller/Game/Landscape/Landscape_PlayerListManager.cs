/*
 * Keeps a scrolling list of seated players, one cloned row per player, and mirrors the count into
 * a localized "online" label and the bottom view's player amount. InsertPlayer and RemovePlayer
 * recount from the scroll content's children after each change. Show only re-displays the cached
 * count and plays the pop-up sound, and the background and close button both hide the panel.
 */
using WelleNia.Localization;
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_PlayerListManager : MonoBehaviour
    {
        [SerializeField]
        GameObject background, closeBtn, totalPlayerText, sidePlayer, scrollContent;
        [SerializeField]
        Landscape_BottomView bottomView;

        int totalPlayer;

        private void Awake()
        {
            background.GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // Show only re-displays the count from the last insert, remove or reset; it does not
            // recount the rows.
            totalPlayerText.GetComponent<UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<UILocalization>().ReceiveLocalization();
            FindObjectOfType<Baccarat_SfxController>().PlayPopUp();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Reset()
        {
            foreach(Transform item in scrollContent.transform)
            {
                Destroy(item.gameObject);
            }
            // Destroy takes effect only at the end of the frame, so the count is set to zero
            // directly instead of being read from childCount. Reset does not update the bottom
            // view.
            totalPlayer = 0;
            totalPlayerText.GetComponent<UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<UILocalization>().ReceiveLocalization();
        }

        public void InsertPlayer(Baccarat_GamePlayerData playerData)
        {
            // sidePlayer is used as a template: each clone is activated and placed under the
            // scroll content with zero position and unit scale.
            GameObject playerItem = Instantiate(sidePlayer);
            playerItem.SetActive(true);
            playerItem.transform.SetParent(scrollContent.transform);
            playerItem.transform.localPosition = new Vector3(0, 0, 0);
            playerItem.transform.localScale = new Vector3(1, 1, 1);
            playerItem.GetComponent<Landscape_PlayerListView>().InsertData(playerData);

            // The count comes from the children actually present, so it stays consistent with the
            // rows shown.
            totalPlayer = scrollContent.transform.childCount;
            totalPlayerText.GetComponent<UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<UILocalization>().ReceiveLocalization();

            bottomView.UpdatePlayerAmount(totalPlayer);
        }

        public void RemovePlayer(int seatId)
        {
            foreach(Transform item in scrollContent.transform)
            {
                if(item.GetComponent<Landscape_PlayerListView>().GetSeatId() == seatId)
                {
                    // Detaching first matters because Destroy is deferred; without it the
                    // childCount read below would still include this row.
                    item.SetParent(null);
                    Destroy(item.gameObject);
                    // Stops after the first row with that seat id, so at most one row is removed
                    // per call.
                    break;
                }
            }
            totalPlayer = scrollContent.transform.childCount;
            totalPlayerText.GetComponent<UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<UILocalization>().ReceiveLocalization();

            bottomView.UpdatePlayerAmount(totalPlayer);
        }
    }
}
