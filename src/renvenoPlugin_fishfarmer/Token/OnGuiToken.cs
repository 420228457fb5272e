/*
 * Draws a login panel centred on the screen that offers eight fixed token buttons. A click passes
 * gameImpl's url and port plus that button's token to the scene's FishDataManager.InitGame. It
 * then hides the panel for good by clearing guiC.
 */
#pragma warning disable 0414
#pragma warning disable 0649
using System;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class OnGuiToken : MonoBehaviour {
        public GameImpl gameImpl;
        /// <summary>
        /// Starts true so the panel shows from the first frame, and nothing in this class sets it
        /// back once a button clears it.
        /// </summary>
        private bool guiC = true;

        /// <summary>
        /// Unity may call OnGUI several times per frame for layout and repaint events, but
        /// GUILayout.Button returns true only while handling the click itself.
        /// </summary>
        void OnGUI()
        {
            if (guiC)
            {
                GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
                // The flexible spaces on both sides, inside the full-screen area and inside the
                // horizontal row, centre the box vertically and horizontally.
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal(Array.Empty<GUILayoutOption>());
                GUILayout.FlexibleSpace();
                GUILayout.BeginVertical("box", Array.Empty<GUILayoutOption>());
                GUILayout.Label("Please select a token for login", Array.Empty<GUILayoutOption>());
                if (GUILayout.Button("TOKEN_PLACEHOLDER_1", Array.Empty<GUILayoutOption>()))
                {
                    // FishDataManager is looked up in the scene at click time rather than cached,
                    // so it must exist when the button is pressed.
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_1");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_2", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_2");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_3", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_3");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_4", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_4");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_5", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_5");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_6", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_6");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_7", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_7");
                    guiC = false;
                }
                if (GUILayout.Button("TOKEN_PLACEHOLDER_8", Array.Empty<GUILayoutOption>()))
                {
                    FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_8");
                    guiC = false;
                }
                // End calls close the Begin calls in reverse order. Because all of them sit inside
                // the guiC check, they are skipped together and the layout stays balanced.
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.EndArea();
            }
        }
    }
}
