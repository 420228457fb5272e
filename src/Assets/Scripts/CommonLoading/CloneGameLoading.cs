/*
 * Exposes an inspector-set flag, true by default, through IsCloneGame.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine {
public class CloneGameLoading : MonoBehaviour {
    public bool isClone = true;

    public bool IsCloneGame()
    {
        return isClone;
    }


    }
}
