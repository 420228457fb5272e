using System;
using Shell.Stucture;
using UnityEngine;

namespace Shell
{
    /// <summary>
    /// The loading cover shared by the lobby and the games: shown while a scene or a game loads, hidden when it is
    /// ready. The cover is the panel object the scene gives it.
    /// </summary>
    public class LoadingController : Singleton<LoadingController>
    {
        [SerializeField]
        private GameObject loadingPanel;

        public void ShowLoading(Action onShown)
        {
            if (loadingPanel != null)
            {
                loadingPanel.SetActive(true);
            }

            if (onShown != null)
            {
                onShown();
            }
        }

        public void HideLoading()
        {
            if (loadingPanel != null)
            {
                loadingPanel.SetActive(false);
            }
        }
    }
}
