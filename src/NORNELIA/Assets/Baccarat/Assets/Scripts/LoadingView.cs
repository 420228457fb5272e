/*
 * Drives a loading overlay whose progress bar is a Scrollbar value from 0 to 1. The sceneLoad flag
 * is set by ShowChangeScene and cleared by Show, and it decides whether Hide may deactivate the
 * overlay. During a scene change, callers feed progress through ShowChangeSceneValue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class LoadingView : MonoBehaviour
    {
        [SerializeField]
        private GameObject loadingBar;

        private bool sceneLoad;

        public void Show()
        {
            sceneLoad = false;
            gameObject.SetActive(true);
            loadingBar.GetComponent<Scrollbar>().value = 0;
        }

        public void ShowChangeScene()
        {
            sceneLoad = true;
            gameObject.SetActive(true);
            loadingBar.GetComponent<Scrollbar>().value = 0;
        }

        public void ShowChangeSceneValue(float value)
        {
            loadingBar.GetComponent<Scrollbar>().value = value;
        }

        /// <summary>
        /// Fills the bar from 0 to full over one second but leaves the overlay active.
        /// </summary>
        public void HideChangeScene()
        {
            loadingBar.GetComponent<Scrollbar>().value = 0;

            LeanTween.value(gameObject, 0, 1, 1)
                    .setOnUpdate((t) => {
                        loadingBar.GetComponent<Scrollbar>().value = t;
                    });
        }

        public void Hide()
        {
            loadingBar.GetComponent<Scrollbar>().value = 0;

            // In scene-change mode, Hide only resets the bar and keeps the overlay visible.
            if (sceneLoad)
            {
                return;
            }

            LeanTween.value(gameObject, 0, 1, 1)
            .setOnUpdate((t) => {
                loadingBar.GetComponent<Scrollbar>().value = t;
            }).setOnComplete(()=> {
                // Checked again because ShowChangeScene may be called during the one-second fill,
                // in which case the overlay stays up.
                if (!sceneLoad)
                {
                    gameObject.SetActive(false);
                }
            });
        }
    }
}
