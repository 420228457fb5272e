using UnityEngine.SceneManagement;

namespace Shell
{
    /// <summary>
    /// Changes the running scene for the lobby and the games (AdaptiveGameManager, LobbyController): the app start,
    /// the lobby, or a game's scene. showLoading and autoHideLoading are the loading cover's settings, which the
    /// loaded scene's own loading handler applies; here the scene is loaded.
    /// </summary>
    public static class SceneLoader
    {
        public static void ChangeScene(string sceneName, bool showLoading = false, bool autoHideLoading = true)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
