/*
 * Sets one float shader property, named by propertiesKey, on the material the assigned
 * CanvasRenderer currently uses, so a Unity event can drive it through ExecuteSetFloat.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MaterialSetPropertiesHelper : MonoBehaviour
    {
        [SerializeField]
        private string propertiesKey;

        [SerializeField]
        private CanvasRenderer canvasRenderer;

        public void ExecuteSetFloat(float value)
        {
            // Does nothing when no renderer is assigned or it has no material yet.
            if (canvasRenderer != null && canvasRenderer.GetMaterial() != null)
            {
                canvasRenderer.GetMaterial().SetFloat(propertiesKey, value);
            }
        }
    }
}
