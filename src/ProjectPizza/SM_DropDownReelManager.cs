/*
 * Subclasses DropDownReelManager and adds a cached static Instance, found by a scene search for a
 * ReelManager and cast with as to SM_ReelManager.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class SM_DropDownReelManager : DropDownReelManager
{
    private static SM_ReelManager instance;

    public static SM_ReelManager Instance
    {
        get
        {
            if (instance == null && instance == null)
            {
                instance = FindObjectOfType(typeof(ReelManager)) as SM_ReelManager;
            }

            return instance;
        }
    }
}
