/*
 * Finds the scene's SM_AudioManager with FindObjectOfType on every access and returns null when
 * there is none.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class SM_AudioManager : SlotAudioCore
{
    public static SM_AudioManager Instance
    {
        get { return FindObjectOfType<SM_AudioManager>();  }        
    }
}
