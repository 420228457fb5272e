using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Sets up a jackpot result from a JackpotData in the first parameter: it writes the amount as
    /// plain digits and shows only the objects whose integer type matches.
    /// </summary>
    public class JackpotFinalPropertiesSetter : PropertiesSetter {
        [System.Serializable]
        public class Properties {
            public int  jackpotType;
            public GameObject objectReference;
        }

        [SerializeField] private Properties[] propertieses;
        [SerializeField] private Utils.ImageTextHandler amountText;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            SlotDataController.JackpotData data = (SlotDataController.JackpotData) parameter[ 0];

            // Unformatted ToString, so 1234567 shows as "1234567" with no group separators.
            amountText.SetText( data.amount.ToString());

            for (int i = 0; i < propertieses.Length; i++) {
                // The comparison is on the raw integer type, so several entries with the same type
                // are all shown.
                if ( propertieses[ i].jackpotType == data.type) {
                    propertieses[ i].objectReference.SetActive( true);
                }else{
                    propertieses[ i].objectReference.SetActive( false);
                }
            }
        }
    }
}
