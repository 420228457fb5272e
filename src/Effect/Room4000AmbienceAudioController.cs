/*
 * Relays ambience sound requests to the scene's Room4000AudioManager, with left and right variants
 * for bubbles, drips, gas and sparks, plus one free-spin ambience.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class Room4000AmbienceAudioController : MonoBehaviour {
    private Room4000AudioManager audioManager;

    /// <summary>
    /// The manager is looked up once here, so if none exists in the scene every Play method
    /// dereferences a null field.
    /// </summary>
    private void Awake() {
        audioManager = FindObjectOfType<Room4000AudioManager>();
    }

    public void PlayBubbleLeft() {
        audioManager.PlayBubbleSfxLeft();
    }

    public void PlayBubbleRight() {
        audioManager.PlayBubbleSfxRight();
    }

    public void PlayDripLeft() {
        audioManager.PlayDripSfxLeft();
    }

    public void PlayDripRight() {
        audioManager.PlayDripSfxRight();
    }

    public void PlayGasLeft() {
        audioManager.PlayGasSfxLeft();
    }

    public void PlayGasRight() {
        audioManager.PlayGasSfxRight();
    }

    public void PlaySparksLeft() {
        audioManager.PlaySparksSfxLeft();
    }

    public void PlaySparksRight() {
        audioManager.PlaySparksSfxRight();
    }

    public void PlayFreeSpinAmbience() {
        audioManager.PlayFreeSpinAmbienceSfx();
    }
}
