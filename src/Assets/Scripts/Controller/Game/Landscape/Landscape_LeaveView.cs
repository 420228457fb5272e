/*
 * Confirm dialog that returns from the table to the baccarat lobby scene. Landscape_IdleView also
 * calls QuitSelected when its countdown runs out.
 */
using WelleNia.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_LeaveView : MonoBehaviour
    {
        [SerializeField]
        GameObject confirmButton, cancelButton;
        [SerializeField]
        LoadingView loadingView;

        private void Awake()
        {
            confirmButton.GetComponent<Button>().onClick.AddListener(QuitSelected);
            cancelButton.GetComponent<Button>().onClick.AddListener(CancelSelected);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The loading screen shows first, then the leave-table request goes out, then the lobby
        /// scene loads by name; that scene must be in the build's scene list.
        /// </summary>
        public void QuitSelected()
        {
            loadingView.ShowChangeScene();
            FindObjectOfType<Baccarat_DataManager>().OnRequestLeaveTable();
            SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
        }

        public void CancelSelected()
        {
            gameObject.SetActive(false);
        }
    }
}
