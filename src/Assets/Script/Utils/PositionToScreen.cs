using UnityEngine;

namespace ValbeTia.Utils
{
    /// <summary>
    /// Used to dynamically change the rect transform position into an appropriate screen ratio
    /// by detecting the device aspect ratio. The implementation as follow:
    /// -first you want to take screenshot of the previous screen version(eg:main lobby screen,
    /// forget the loading screen), and refer the screenshot to the position of target object
    /// before it could be adjusted into a new screen.
    /// -second you want to take screenshot for the target object and the relative screen during
    /// the same process in the first step. Say you want to scale up the object 10 pixels at the bottom,
    /// take the screenshot.
    /// -finally you want to repeat the two steps by the supported ratio only, 16/10,16/9,4/3 and 3/2.
    /// ***Why 1.5 screen ratio?
    /// Because we have tablet Sony TR11 that has 3/2 screen ratio, we have workaround for this ratio directly
    /// and the result may differences between API Camera.main.aspect and Screen Emulator ratio.
    /// </summary>
    public class PositionToScreen : MonoBehaviour
    {
        /// <summary>
        /// Type of usage of transform
        /// </summary>
        public enum Type
        {
            Transform = 0,
            RectTransform = 1
        }

        /// <summary>
        /// Leave this field empty the object attached with the class will
        /// be assigned to it. *used internally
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
        /// Types of transform usage, will be used while setting into a right component
        /// e.g using Transorm.RectTransorm.localPosition = screen.ratio16x9
        /// or using Transorm.localPosition = screen.ratio16x9
        /// </summary>
        [Header("Type/Options")]
        public Type type;

        /// <summary>
        /// Debug this. In order to interpret the conditional checking I used the formula
        /// that's relied on the integer value that round up the aspect value by 2 decimal digits.
        /// Then I use it to compare against ratio value that I have to determine in which category
        /// the screen is.
        /// </summary>
        [Header("Developer")]
        public bool debugThis;

        // Scripting
        //-------------------

        void Awake()
        {
            // Always replaced with this GameObject, so any value set in the inspector is ignored.
            targetObject = this.gameObject;

            // Rounded to two decimals before the bucket checks. 1920x1080 gives 1.7778, which
            // becomes 1.78. 2048x1536 gives 1.3333, which becomes 1.33.
            float currentAspectRatio = RoundUpRatio(Camera.main.aspect);

            // Needs a camera tagged MainCamera to exist when Awake runs, or Camera.main is null.
            if (debugThis) {
                Debug.Log("For targetobject: " + targetObject + "raw aspect:" + Camera.main.aspect +
                    ",adjusted to ratio Aspect: " + currentAspectRatio);
            }

            // Checked from widest to narrowest, and the first match wins. Aspects wider than 16:9,
            // such as 2.16, also use ratio16x9.
            if (currentAspectRatio >= 1.77)
            {
                if (debugThis)
                    Debug.Log("scale to 16/9");
                SetPosition(screen.ratio16x9);
                return;
            }
            else if (currentAspectRatio >= RoundUpRatio(1.6f))
            {
                //16 to 10(1.6) we have Sony Z2 Tablet PC and HTC Nexus 9!
                if (debugThis)
                    Debug.Log("scale to 16/10");
                SetPosition(screen.ratio16x10);
                return;
            }
            else if (currentAspectRatio >= RoundUpRatio(1.5f))
            {
                if (debugThis)
                    Debug.Log("scale to 3/2");
                SetPosition(screen.ratio3x2);
                return;
            }
            else if (currentAspectRatio >= RoundUpRatio(4f / 3f))
            {
                if (debugThis)
                    Debug.Log("scale to 4/3");
                SetPosition(screen.ratio4x3);
            }
        }

        private float RoundUpRatio(float ratio)
        {
            return Mathf.Round(ratio * 100.0f) / 100.0f;
        }

        private void SetPosition(Vector3 position)
        {
            // The RectTransform branch needs a RectTransform component on the object.
            if (type == Type.Transform)
            {
                targetObject.transform.localPosition = position;
            }
            else
            {
                targetObject.GetComponent<RectTransform>().localPosition = position;
            }

        }

        // Utility class that contain attributes primarily used to set object's position
        // relative to screen ratio/aspect.
        [System.Serializable]
        public class ScreenSize
        {
            /// <summary>
            /// Local positions, one per aspect bucket picked in Awake.
            /// </summary>
            public Vector3 ratio16x9;
            public Vector3 ratio16x10;
            public Vector3 ratio4x3;
            public Vector3 ratio3x2;
        }
    }
}
