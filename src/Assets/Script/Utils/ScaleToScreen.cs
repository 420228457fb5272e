using UnityEngine;


namespace ValbeTia.Utils
{
    public class ScaleToScreen : MonoBehaviour
    {

        /// <summary>
        /// The object whose scale is adjusted.
        /// </summary>
        public GameObject targetObject;

        /// <summary>
        /// Where to store the screen ratio parameters. The available ratio are:
        /// -16x9
        /// -16x10
        /// -4x3
        /// -3x2
        /// </summary>
        public ScreenSize screen;

        /// <summary>
        /// Toggle use to for vector 0
        ///  </summary>
        [Header("Use 0 Value")]
        public bool forceVectorZero = false;

        /// <summary>
        /// we change to 'disable' instead of destroying the object.. for the sake of less misisng reference problem.
        /// </summary>
        [Tooltip("we change to 'disable' instead of destroying the object.. for the sake of less misisng reference problem.")]
        public bool destroyIfZero;

        /// <summary>
        /// Debug this. In order to interpret the conditional checking I used the formula
        /// that's relied on the integer value that round up the aspect value by 2 decimal digits.
        /// Then I use it to compare against ratio value that I have to determine in which category
        /// the screen is.
        /// </summary>
        [Header("Developer")]
        public bool debugThis;


        // Use this for initialization
        void Awake()
        {
            // Runs once. A later change in aspect is not applied again.
            Resize();
        }

        void Resize()
        {

            float currentAspectRatio = RoundUpRatio(Camera.main.aspect);

            // Same buckets as PositionToScreen. 1.78 uses 16x9, 1.60 uses 16x10, 1.50 uses 3x2 and
            // 1.33 uses 4x3. Below 1.33 the scale is left untouched.
            if (currentAspectRatio >= 1.77)
            {
                if (debugThis)
                    Debug.Log("scale to 16/9");

                SetScaleSize(screen.ratio16x9);
                return;
            }
            else if (currentAspectRatio >= RoundUpRatio(1.6f)) 
            {
                //16 to 10(1.6) we have Sony Z2 Tablet PC and HTC Nexus 9!
                if (debugThis)
                    Debug.Log("scale to 16/10");

                SetScaleSize(screen.ratio16x10);
                return;
            }
            else if (currentAspectRatio >= RoundUpRatio(1.5f))
            {
                if (debugThis)
                    Debug.Log("scale to 3/2");

                SetScaleSize(screen.ratio3x2); 
                return;
            }
            else if (currentAspectRatio >= RoundUpRatio(4f / 3f))
            { 
                if (debugThis)
                    Debug.Log("scale to 4/3");

                SetScaleSize(screen.ratio4x3);
            }
        }

        /// <summary>
        /// Rounds to two decimals. For example, 1.7778 becomes 1.78.
        /// </summary>
        public static float RoundUpRatio(float ratio)
        {
            return Mathf.Round(ratio * 100.0f) / 100.0f;
        }


        private void SetScaleSize(Vector3 scale)
        {
            if(scale == new Vector3(0, 0, 0) && !forceVectorZero)
            {
                if (debugThis)
                    Debug.Log("<color=turqoise>using target [" + targetObject.name +"] original size</color>");
                scale = targetObject.transform.localScale;
                targetObject.transform.localScale = scale;
                return;
            }

            // Zero with both flags set deactivates the object instead of scaling it. Zero with
            // only forceVectorZero set falls through and scales it to zero.
            if(scale == new Vector3(0, 0, 0) && forceVectorZero && destroyIfZero)
            {
                targetObject.SetActive(false);
                return;
            }
            //set based on param
            targetObject.transform.localScale = scale;
        }


        // Utility class that contain attributes primarily used to set object's position
        // relative to screen ratio/aspect.
        [System.Serializable]
        public class ScreenSize
        {
            public Vector3 ratio16x9;
            public Vector3 ratio16x10;
            public Vector3 ratio4x3;
            public Vector3 ratio3x2;
        }
    }
}
