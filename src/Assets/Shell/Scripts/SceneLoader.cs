using UnityEngine.SceneManagement;

namespace Shell
{
    // Moves the app from one scene to the next (the lobby, a game, back to the start).
    public static class SceneLoader
    {
        public static void ChangeScene(string sceneName, bool showLoading = false, bool autoHideLoading = true)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
