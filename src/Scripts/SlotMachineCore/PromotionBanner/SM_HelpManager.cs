/*
 * Returns the inherited shared instance, typed as this subclass.
 */
using UnityEngine;

public class SM_HelpManager : ValbeTia.SlotMachine.HelpManagerV1
{
    public static new SM_HelpManager Instance
    {
        get
        {
            // Cast throws if the instance is another type.
            return (SM_HelpManager)GetInstance();
        }
    }
}
