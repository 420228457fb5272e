/*
 * Slot reel manager that adds nothing to the base ReelManager.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;

public class SM_ReelManager : ReelManager {

}
