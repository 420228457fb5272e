/*
 * Gives global access to the scene's SM_FreeSpinManager through the static Instance property. The
 * lookup uses FindObjectOfType only while the cached reference is missing or destroyed, and
 * returns null when the scene has none.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class SM_FreeSpinManager : FreeSpinManager
{

   
        private static SM_FreeSpinManager instance;

        public static SM_FreeSpinManager Instance
        {
            get
            {
                if (!instance && !instance)
                {
                    instance = FindObjectOfType(typeof(SM_FreeSpinManager)) as SM_FreeSpinManager;
                
                }
                return instance;
            }
        }

            
    }
