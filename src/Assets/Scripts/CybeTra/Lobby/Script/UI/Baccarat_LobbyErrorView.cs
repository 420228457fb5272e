/*
 * Lobby error popup. Show only activates it. The close button, wired in Awake, plays the lobby
 * button sound, calls BackToOneS on the scene's GameImpl, then shows the loading view.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Baccarat_LobbyErrorView : MonoBehaviour
    {
        [SerializeField]
        private GameObject closeObj;
        [SerializeField]
        private LoadingView loadingView;

        private void Awake()
        {
            closeObj.GetComponent<Button>().onClick.AddListener(CloseError);
        }

        public void Show(string netty = "")
        {
            gameObject.SetActive(true);
        }

        public void CloseError()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayLobbyBtn();
            FindObjectOfType<GameImpl>().BackToOneS();
            loadingView.Show();
        }
    }
}
