/*
 * Shows on a child Text, every frame, the signed angle in degrees between the blade's current up
 * direction and world up. A spinning wheel's rotation can be read off each blade this way.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class JackpotSpinningWheelBlade : MonoBehaviour
    {
        [Header("Blade Properties")]
        public JackpotSpinningWheelBody SpinWheelBodyParent;
        public int JackpotType = -1;
        public bool bChoosen;
        public Text TempText = null;

        private Quaternion DefaultRot;

        void Awake()
        {
            if (TempText == null)
            {
                // If no Text is assigned in the inspector, the first Text found on this object or
                // its children is used.
                TempText = this.GetComponentInChildren<Text>();
            }

            // The identity rotation, so the reference direction is plain world up.
            DefaultRot = Quaternion.Euler(Vector3.zero);
        }

        void Update()
        {
            if (TempText != null)
            {
                // The Vector3s are cast to Vector2, which drops z, and the result lies in
                // -180..180. A blade rotated 30 degrees counterclockwise about z gives -30,
                // because the angle is measured from the blade to world up.
                float angle = Vector2.SignedAngle(this.transform.rotation * Vector3.up, DefaultRot * Vector3.up);

                TempText.text = angle.ToString();
            }
        }

        public virtual void PostInit()
        {
        }
    }
}
