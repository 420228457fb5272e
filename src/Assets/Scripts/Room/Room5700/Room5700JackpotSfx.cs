/*
 * Forwards each parameterless call to the Room5700AudioManager found in the scene. Callers can
 * trigger jackpot result, glow and scale sounds without holding a manager reference.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
public class Room5700JackpotSfx : MonoBehaviour
{
	private Room5700AudioManager audioManager;
	void Awake() {
		// Looked up once; it stays null if no manager exists when Awake runs.
		audioManager = FindObjectOfType<Room5700AudioManager>();
	}


	public void PlayResultGrandSfx() {
		audioManager.PlayResultGrandSfx();
	}

	public void PlayResultMajorSfx() {
		audioManager.PlayResultMajorSfx();
	}

	public void PlayResultRoseSfx() {
		audioManager.PlayResultRoseSfx();
	}

	public void PlayResultSkullSfx() {
		audioManager.PlayResultSkullSfx();
	}

	public void PlayLightGlowSfx() {
		audioManager.PlayLightGlowSfx();
	}

	public void PlayScaleWeighSfx() {
		audioManager.PlayScaleWeighSfx();
	}
}
}
