using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut {
    /// <summary>
    /// Property setter with an inspector-set string key; its ExecuteSetProperties override leaves
    /// the pop-out unchanged.
    /// </summary>
    public class IntPropertiesSetter : PropertiesSetter
    {
        [SerializeField] private string propertiesKey;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {

        }
    }
}
