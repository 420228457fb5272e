/*
 * Passes rocket-launch calls on to the scene's bonus manager, which it finds once in Awake.
 */
using UnityEngine;

public class Room200HelperScript : MonoBehaviour
{
	SM_Room200BonusManager bonusManager;

	void Awake()
	{
		bonusManager = FindObjectOfType<SM_Room200BonusManager>();
	}

	public void OnRocketLaunched()
	{
		bonusManager.OnRocketExplodes();
	}
}
