/*
 * Copies the current text of one UI Text into another, once per call to Execute.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;
    using UnityEngine.UI;
    
    public class UITextMimicHelper : MonoBehaviour
    {
        [SerializeField] Text source = default;
        [SerializeField] Text applier = default;

        public void Execute()
        {
            this.applier.text = this.source.text;
        }
    }
}
