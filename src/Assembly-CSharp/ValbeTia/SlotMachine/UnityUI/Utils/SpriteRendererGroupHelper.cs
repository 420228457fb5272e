/*
 * Applies one color to a set of SpriteRenderers. The set is either assigned in the inspector or
 * captured from the hierarchy, on Awake when captureOnAwake is set, or whenever CaptureRederers is
 * called.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;

    public class SpriteRendererGroupHelper : MonoBehaviour
    {
        [SerializeField] SpriteRenderer[] renderers = default;
        [SerializeField] bool captureOnAwake = false;

        void Awake()
        {
            if (this.captureOnAwake)
                this.CaptureRederers();
        }

        public void CaptureRederers()
        {
            // The true argument includes inactive children, and the result also contains this
            // object's own renderer if it has one; the new array replaces the inspector-assigned
            // one.
            this.renderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        public void SetColor(Color color)
        {
            if (this.renderers == null)
                return;

            for (int i = 0; i < this.renderers.Length; i++)
                this.renderers[i].color = color;
        }
    }
}
