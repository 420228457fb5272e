/*
 * Sets this object's active state to toActive on Awake, but only when the configured current app
 * key equals targetedAppKey.
 */
using UnityEngine;
using Shell.Data;

using ValbeTia.Lobby.Model;

namespace ValbeTia.Lobby
{
    public class AppKeyDependentGameObjectActiver : MonoBehaviour
    {
        [SerializeField]
        private AppKey targetedAppKey;

        [SerializeField]
        private bool toActive;

        private void Awake()
        {
            // On any other key, the active state set in the scene stays as it is.
            if (Shell.Data.Configuration.Instance.CurrentAppKey == targetedAppKey)
            {
                gameObject.SetActive(toActive);
            }
        }
    }
}
