/*
 * Holds one free-spin pop-out setting entered in the Unity inspector: a free-spin type, its panel,
 * a data keyword and an integer trigger condition, exposed read-only through getters with no
 * setters.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Marked serializable so Unity can store and edit instances as nested fields or list entries
    /// of a component.
    /// </summary>
    [System.Serializable]
    public class FreeSpinPopOutProperty 
    {
        [SerializeField]
        private FreeSpinType freespinType;

        [SerializeField]
        private PopOutPanel popOutPanelComponent;

        [SerializeField]
        private string freespinDataKeyword;

        [SerializeField]
        private int triggetCondition;

        

        public FreeSpinType GetFreeSpinType()
        {
            return freespinType;
        }

        public PopOutPanel GetPopOutPanel()
        {
            return popOutPanelComponent;
        }

        public string GetFreeSpinDataKeyword()
        {
            return freespinDataKeyword;
        }

        public int GetTriggerCondition()
        {
            return triggetCondition;
        }

    }
}
