    /*
     * Displays a win amount on one of two sides of a line, forward or backward: each Show method
     * fires that side's inspector-wired event, then writes the amount and colour into that side's
     * text.
     */
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    namespace ValbeTia.SlotMachine.UnityUI.SlotRoom7300
    {
        public class Room7300LineNode : MonoBehaviour
        {


            /// <summary>
            /// These events hold whatever show and hide effects are wired in the inspector; this
            /// class only invokes them.
            /// </summary>
            [SerializeField] private UnityEvent onShowForward;
            [SerializeField] private UnityEvent onShowBackward;
            [SerializeField] private UnityEvent onHide;


            [SerializeField] private TrailRenderer fowardTrail;
            [SerializeField] private TrailRenderer backwardTrail;


            [SerializeField] private Text forwardText;
            [SerializeField] private Text backwardText;




            public void ShowForward(long winAmount, Color color)
            {
                this.onShowForward.Invoke();

                // The default ToString gives no digit grouping, so 1500 shows as "1500".
                forwardText.text = winAmount.ToString();
                forwardText.color = color;
            }

            public void ShowBackward(long winAmount, Color color)
            {
                this.onShowBackward.Invoke();

                backwardText.text = winAmount.ToString();
                backwardText.color = color;
            }

            public void Hide()
            {
                // No text or colour is cleared here; the next Show call overwrites them.
                this.onHide.Invoke();
            }


            public void SetTrailMaterial(bool forward, Material material)
            {
                // True sets only the forward trail and false only the backward one, so the other
                // trail keeps its material.
                if (forward)
                {
                    this.fowardTrail.material = material;
                }
                else
                {
                    this.backwardTrail.material = material;
                }
            }
        }
    }
