using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Property setter that only logs the JackpotData passed as the first parameter; the cast
    /// throws for any other type.
    /// </summary>
    public class JackpotGamePropertiesSetter : ValbeTia.SlotMachine.UnityUI.PopOut.PropertiesSetter {
        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            Debug.Log( (SlotDataController.JackpotData)parameter[ 0]);
        }
    }
}
