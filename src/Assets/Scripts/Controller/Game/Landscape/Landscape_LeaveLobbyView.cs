/*
 * Confirm dialog for going back from the table. Confirming plays the lobby sound, forces
 * Baccarat_DataManager to disconnect, calls GameImpl.BackToOneS and shows the loading view.
 * Cancelling plays the close sound and hides the dialog.
 */
using WelleNia.Localization;
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_LeaveLobbyView : MonoBehaviour
    {
        [SerializeField]
        GameObject confirmButton, cancelButton;
        [SerializeField]
        LoadingView loadingView;

        GameImpl gameImpl;
        Baccarat_SfxController sfxController;

        /// <summary>
        /// GameImpl and the sound controller are found once here, so both must exist in the scene
        /// when this view wakes. The data manager is looked up at click time instead.
        /// </summary>
        private void Awake()
        {
            gameImpl = FindObjectOfType<GameImpl>();
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            confirmButton.GetComponent<Button>().onClick.AddListener(QuitSelected);
            cancelButton.GetComponent<Button>().onClick.AddListener(CancelSelected);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void QuitSelected()
        {
            sfxController.PlayLobbyBtn();
            FindObjectOfType<Baccarat_DataManager>().ForceDisconnect();
            gameImpl.BackToOneS();
            loadingView.Show();
        }

        public void CancelSelected()
        {
            sfxController.PlayClosePopUp();
            gameObject.SetActive(false);
        }
    }
}
