using UnityEngine;
using ValbeTia.SlotMachine;

/// <summary>
/// The classic slot's reel spin manager as its bonus managers reach it after a bonus: the scene's SpinManager.
/// </summary>
public static class SM_ReelSpinManager
{
    public static SpinManager Instance
    {
        get { return Object.FindObjectOfType<SpinManager>(); }
    }
}
