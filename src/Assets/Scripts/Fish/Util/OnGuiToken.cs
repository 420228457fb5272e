/*
 * Draws a login picker in the middle of the screen with a fixed list of token buttons. Pressing
 * one finds the scene's FishDataManager and starts the game with the url and port of the attached
 * gameImpl plus that button's token. It then clears the flag, so the picker stops drawing on later
 * OnGUI calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class OnGuiToken : MonoBehaviour
    {
        /// <summary>
        /// Every button press reads its url and port, so it has to be set before the picker is
        /// used.
        /// </summary>
        public GameImpl gameImpl;

        /// <summary>
        /// Starts true so the picker shows at once; nothing in this class sets it back to true, so
        /// after one pick the picker stays hidden.
        /// </summary>
        bool guiC = true;

        private void OnGUI()
        {
            if (guiC)
            {
                // Make a background box                        
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                // The flexible spaces before and after the box, both vertically and horizontally,
                // push it to the centre of the full-screen area.
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                // The "box" style gives the button column a background.
                GUILayout.BeginVertical("box");
                GUILayout.Label("Please select a token for login");

                if (GUILayout.Button("<TEST_TOKEN_1>"))
                {
                    // FindObjectOfType runs only on a press and returns null when no active
                    // FishDataManager is in the scene.
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_1>");
                    // Clearing the flag after the call makes the buttons vanish from the next
                    // OnGUI pass on.
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_2>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_2>");
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_3>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_3>");
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_4>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_4>");
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_5>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_5>");
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_6>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_6>");
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_7>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_7>");
                    guiC = false;
                }
                if (GUILayout.Button("<TEST_TOKEN_8>"))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "<TEST_TOKEN_8>");
                    guiC = false;
                }

                // These End calls close the groups opened above in reverse order; an unbalanced
                // set breaks the GUILayout layout.
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.EndArea();
            }
        }


    }
}
