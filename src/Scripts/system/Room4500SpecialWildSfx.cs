/*
 * Finds the scene's Room4500AudioManager on Awake and plays its fuWildLands clip through PlaySfx
 * with no specific source.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4500SpecialWildSfx : MonoBehaviour
{
    private Room4500AudioManager audioManager;
    void Awake ()
    {
        audioManager = FindObjectOfType<Room4500AudioManager> ();
    }

    public void PlayWildLandSfx ()
    {
        audioManager.PlaySfx (audioManager.fuWildLands,null,false);
    }
}
}
