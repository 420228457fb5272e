/*
 * Draws a centered, full-screen login picker with Unity's immediate-mode GUI until the scene's
 * Baccarat_DataManager reports a login or the user picks a player ID. Each button writes that ID
 * and a password into the linked SampleGameHelper and then calls LoadInit on the manager. The
 * Inspector flag setOne chooses which group of IDs is offered: the 1000000x group or the 2000000x
 * group. Once guiC is cleared, this class never sets it back, so the picker stays hidden for the
 * lifetime of this component.
 */
using DrataVik.StarterPack;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CybeTra
{
    public class OnGUILogin : MonoBehaviour
    {
        /// <summary>
        /// The only gate for drawing the picker. It starts true and is cleared either when the
        /// manager reports loginStatus or after any button press.
        /// </summary>
        bool guiC = true;
        /// <summary>
        /// Public so it can be set in the Inspector. When true, OnGUI offers IDs 10000001 to
        /// 10000009; when false, it offers the 2000000x buttons.
        /// </summary>
        public bool setOne = true;
        /// <summary>
        /// Must be assigned before any button is pressed. Its playerId and password are written
        /// just before LoadInit is called, so they hold the chosen values at that point.
        /// </summary>
        public SampleGameHelper sampleHelper;
        /// <summary>
        /// Unity can call OnGUI more than once per frame, for layout and repaint events. The
        /// manager lookup here scans the scene on every one of those calls.
        /// </summary>
        private void OnGUI()
        {
            Baccarat_DataManager manager = GameObject.FindObjectOfType<Baccarat_DataManager>();
            // Checked before anything is drawn, so a login completed elsewhere hides the picker on
            // the next OnGUI pass.
            if (manager.loginStatus)
            {
                guiC = false;
            }
            if (guiC)
            {
                if (setOne)
                {
                    // A full-screen area with FlexibleSpace before and after both the horizontal
                    // and vertical groups centers the box. Every Begin call needs its matching End
                    // call in reverse order, or Unity reports layout errors.
                    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginVertical("box");
                    GUILayout.Label("Please select a Player ID for login");
                    // GUILayout.Button returns true only during the event that completes the
                    // click. The order is: set the ID, set the password, call LoadInit, then clear
                    // guiC. Because guiC is read only at the top, the rest of this pass still
                    // draws the remaining buttons and closes every group, which keeps Begin and
                    // End balanced.
                    if (GUILayout.Button("10000001"))
                    {
                        sampleHelper.playerId = "10000001";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000002"))
                    {
                        sampleHelper.playerId = "10000002";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000003"))
                    {
                        sampleHelper.playerId = "10000003";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000004"))
                    {
                        sampleHelper.playerId = "10000004";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000005"))
                    {
                        sampleHelper.playerId = "10000005";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000006"))
                    {
                        sampleHelper.playerId = "10000006";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000007"))
                    {
                        sampleHelper.playerId = "10000007";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000008"))
                    {
                        sampleHelper.playerId = "10000008";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("10000009"))
                    {
                        sampleHelper.playerId = "10000009";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }

                    // Closes the groups opened above, innermost first.
                    GUILayout.EndVertical();
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.FlexibleSpace();
                    GUILayout.EndArea();
                }
                else
                {
                    // Same layout as the first branch, but with the second ID group. Each button's
                    // label equals the ID it stores; for example, pressing "20000003" sets
                    // playerId to "20000003" and then calls LoadInit.
                    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginVertical("box");
                    GUILayout.Label("Please select a Player ID for login");
                    if (GUILayout.Button("20000001"))
                    {
                        sampleHelper.playerId = "20000001";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000002"))
                    {
                        sampleHelper.playerId = "20000002";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000003"))
                    {
                        sampleHelper.playerId = "20000003";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000004"))
                    {
                        sampleHelper.playerId = "20000004";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000001"))
                    {
                        sampleHelper.playerId = "20000001";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000002"))
                    {
                        sampleHelper.playerId = "20000002";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000003"))
                    {
                        sampleHelper.playerId = "20000003";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }
                    if (GUILayout.Button("20000004"))
                    {
                        sampleHelper.playerId = "20000004";
                        sampleHelper.password = "<PASSWORD>";
                        manager.LoadInit();
                        guiC = false;
                    }

                    GUILayout.EndVertical();
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.FlexibleSpace();
                    GUILayout.EndArea();
                }
            }
        }
    }
}
