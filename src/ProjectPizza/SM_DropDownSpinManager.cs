/*
 * Subclasses DropDownSpinManager and adds a static Instance that, while unset, searches the scene
 * for an SM_DropDownSpinManager and caches it.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class SM_DropDownSpinManager : DropDownSpinManager
{

    private static SM_DropDownSpinManager instance;

    public static SM_DropDownSpinManager Instance
    {
        get
        {
            if (instance == null && instance == null)
            {
                instance = FindObjectOfType(typeof(SM_DropDownSpinManager)) as SM_DropDownSpinManager;
            }

            return instance;
        }
    }
}
