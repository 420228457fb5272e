using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class PreGeneratedLinePresentInitiator : LineRendererPresentInitiator
    {
        [SerializeField]
        private LineRenderer[] lineReferences;
    }
}
