/*
 * Shows a child notice with an animation while moving sticky wilds exist, and hides it shortly
 * before the clip ends. Awake fills any unassigned reference from this object, its children or the
 * scene. Start narrows and shifts the image when the camera aspect is at most 1.34.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class VVBetChangePopOut : MonoBehaviour
    {
        public MovingStickyWildManager MovingStickyWildManagerReference;

        [SerializeField]
        private RectTransform m_ImageRecTransform;

        [SerializeField]
        private Animation PopoutAnimation;

        [SerializeField]
        private Camera m_MainCamera;

        private void Awake()
        {
            if (m_ImageRecTransform == null)
            {
                // GetComponentInChildren checks this object itself before its children.
                m_ImageRecTransform = GetComponentInChildren<RectTransform>();
            }

            if (PopoutAnimation == null)
            {
                PopoutAnimation = GetComponent<Animation>();
            }
                        
            if(m_MainCamera == null)
            {
                m_MainCamera = FindObjectOfType<Camera>();
            }

            if (MovingStickyWildManagerReference == null)
            {
                MovingStickyWildManagerReference = FindObjectOfType<MovingStickyWildManager>();
            }
        }

        private void Start()
        {
            //Change ratio ui
            if (m_MainCamera.aspect <= 1.34f)
            {
                m_ImageRecTransform.localScale = new Vector3(0.7f, 1f, 1f);
                m_ImageRecTransform.localPosition = new Vector3(75, 0, 0);
            }
        }

        /// <summary>
        /// Nothing is shown while the manager holds no moving sticky wilds. A call during playback
        /// reactivates the child but schedules no new hide, so only one hide is pending.
        /// </summary>
        public void PopEventNotice()
        {
            if (MovingStickyWildManagerReference.GetMovingStickyWildObjectDic().Count <= 0)
            {
                return;
            }

            transform.GetChild(0).gameObject.SetActive(true);

            if (!PopoutAnimation.isPlaying)
            {
                PopoutAnimation.Play();
                float delayRate = PopoutAnimation.GetClip("ChangeBetPopout").length;
                // The hide comes 0.1 s before the clip ends. For example, a 1.0 s clip disables
                // the child at 0.9 s.
                Invoke("DisableChild", delayRate - 0.1f);
            }
        }

        private void DisableChild()
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
