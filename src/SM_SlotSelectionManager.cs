/*
 * A subclass that adds nothing and keeps all of SlotIconManager's behaviour.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class SM_SlotSelectionManager : SlotIconManager {
}
