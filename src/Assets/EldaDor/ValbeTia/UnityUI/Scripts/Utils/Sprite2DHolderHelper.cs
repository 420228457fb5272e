/*
 * Sets the alpha of SpriteRenderers under a holder transform, optionally only those whose
 * GameObject name equals specificName.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class Sprite2DHolderHelper : MonoBehaviour
    {
        [SerializeField]
        private Transform holderTransform;
        [SerializeField]
        private string specificName;

        private List<SpriteRenderer> renderers;

        private void Awake()
        {
            if (holderTransform == null)
            {
                // Defaults to this transform.
                holderTransform = this.transform;
            }

            if (renderers == null)
            {
                CaptureCandidates();
            }
        }

        private void CaptureCandidates()
        {
            this.renderers = new List<SpriteRenderer>();
            // GetComponentsInChildren includes the holder itself and skips inactive objects.
            SpriteRenderer[] workRenderers = holderTransform.GetComponentsInChildren<SpriteRenderer>();

            for (int i = 0; i < workRenderers.Length; i++)
            {
                // An empty specificName selects every renderer found.
                if (this.specificName == "" || workRenderers[i].name == this.specificName)
                {
                    this.renderers.Add(workRenderers[i]);
                }
            }
        }

        public void ApplyAlpha(float targetAlpha)
        {
            // The renderers are collected again on every call, so children added, renamed or
            // activated since Awake are included.
            CaptureCandidates();

            for(int i = 0; i < this.renderers.Count; i++)
            {
                SpriteRenderer workRenderer = this.renderers[i];

                // Only alpha changes; the existing RGB is kept.
                workRenderer.color = new Color(
                    workRenderer.color.r, 
                    workRenderer.color.g, 
                    workRenderer.color.b,
                    targetAlpha);
            }
        }
    }
}
