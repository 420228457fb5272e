/*
 * Exposes the scene's SM_DropDownReelManager through a lazily cached static property.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class SM_DropDownReelManager : DropDownReelManager
{
    private static SM_DropDownReelManager instance;

    public static SM_DropDownReelManager Instance
    {
        get
        {
            if (instance == null && instance == null)
            {
                // If no active one exists this stays null, so every later access searches the
                // scene again.
                instance = FindObjectOfType(typeof(SM_DropDownReelManager)) as SM_DropDownReelManager;
            }

            return instance;
        }
    }
}
