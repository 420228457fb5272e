/*
 * Draws a centered login box with a fixed list of ticket buttons. Pressing one calls
 * FishDataManager.InitGame with gameImpl's url and port and that ticket string, then hides the box
 * for good.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
	public class OnGuiToken : MonoBehaviour {
		/// <summary>
		/// True while the box is shown; once any button sets it false, OnGUI draws nothing more, so
		/// InitGame runs only once.
		/// </summary>
		bool guiC = true;
		/// <summary>
		/// Must be assigned before a button is pressed; its url and port are passed through
		/// unchanged.
		/// </summary>
		public GameImpl gameImpl;

		private void OnGUI() {
			if(guiC) {
				// The FlexibleSpace calls on each side of the horizontal group and around it push
				// the box to the screen's center.
				GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();

				GUILayout.BeginVertical("box");
				GUILayout.Label("Please select a token for login");
				// Every button repeats the same call and differs only in the ticket string it
				// sends.
				if (GUILayout.Button("TEST_TICKET_1")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_1");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_2")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_2");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_3")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_3");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_4")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_4");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_5")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_5");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_6")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_6");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_7")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_7");
					guiC = false;
				}
				if (GUILayout.Button("TEST_TICKET_8")) {
					FindObjectOfType<FishDataManager>().InitGame(gameImpl.url, gameImpl.port, "TEST_TICKET_8");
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
