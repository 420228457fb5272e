/*
 * Reconnect overlay with a spinner. FixedUpdate turns the loading bar 5 degrees about Vector3.back
 * each physics step, so at the default 0.02 s step that is 250 degrees per second.
 */
using UnityEngine;

namespace CybeTra.Game
{
    public class Baccarat_LobbyReconnectView : MonoBehaviour
    {
        [SerializeField]
        private GameObject loadingBar;

        private void FixedUpdate()
        {
            loadingBar.transform.Rotate(Vector3.back * 5);
        }

        public void Show()
        {
            if(!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
