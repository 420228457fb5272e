/*
 * Moves the help view, the optional extra free spin view and the fade background to fixed starting
 * positions on Awake, and makes the fade background fully transparent.
 */
using UnityEngine;

public class SM_SlotAdjustmentManager : MonoBehaviour {

	public GameObject helpView;
	public GameObject extraFreeSpinView;
	public GameObject fadeBackground;

	/// <summary>
	/// helpView is assigned this Vector2, so its z becomes 0.
	/// </summary>
	static Vector2 settingViewFrame = new Vector2(0, 3.5f);
	static Vector3 extraFreeSpinViewFrame = new Vector3(0,3.5f,-4);
	static Vector3 fadeBackgroundFrame = new Vector3(0f,0,-1.5f);

	void Awake() {
		helpView.transform.position = settingViewFrame;

		if(extraFreeSpinView != null){
			extraFreeSpinView.transform.position = extraFreeSpinViewFrame;
		}

		fadeBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		fadeBackground.transform.position = fadeBackgroundFrame;
	}

}
