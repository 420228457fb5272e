/*
 * Fades an overlay Image's alpha between zero and MAXIMUM_ALPHA. A fade-in starts when
 * OnExecuteSpin is called and the MovingStickyWildManager reports bShouldPresent. A fade-out
 * starts at once on the presenter's static skip event, or 0.65 seconds after its stopping event.
 * Update moves the alpha every frame toward whichever direction was last requested.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class BlackOverlayBehaviour : MonoBehaviour
    {
        [SerializeField]
        private MovingStickyWildManager m_MovingStickyWildManager;

        [SerializeField]
        private Image m_ImageReference;

        /// <summary>
        /// Upper bound of the alpha clamp in Update.
        /// </summary>
        [SerializeField]
        private float MAXIMUM_ALPHA = 0.5f; 

        /// <summary>
        /// Alpha change per second, used for both fading in and fading out; at 3.0, going from 0 to
        /// 0.5 takes about 0.17 seconds.
        /// </summary>
        [SerializeField]
        private float m_AlphaDecrementSpeed = 3.0f;

        /// <summary>
        /// The Begin methods set exactly one of these flags; while neither is set, Update leaves
        /// the alpha where it is.
        /// </summary>
        private bool bWantsToFadeIn;
        private bool bWantsToFadeOut;

        //Awake
        private void Awake()
        {
            if(m_MovingStickyWildManager == null)
            {
                // Falls back to a scene search when nothing was assigned in the inspector.
                m_MovingStickyWildManager = UnityEngine.Object.FindObjectOfType<MovingStickyWildManager>();
            }

            if(m_ImageReference == null)
            {
                m_ImageReference = GetComponent<Image>();
            }

            // These are static events, so this overlay reacts whichever presenter instance raises
            // them.
            MovingStickyWildPresenter.s_ExecuteStoppingSpin += OnExecuteOnStopping;
            MovingStickyWildPresenter.s_ExecuteSkipSpin += OnExecuteSkipEvent;
        }

        //OnDestroy
        private void OnDestroy()
        {
            MovingStickyWildPresenter.s_ExecuteStoppingSpin -= OnExecuteOnStopping;
        }

        private void Update()
        {
            Color cacheColor = m_ImageReference.color;
            float cachedFloat = cacheColor.a;

            if (bWantsToFadeIn)
            {
                cachedFloat += Time.deltaTime * m_AlphaDecrementSpeed;
            }
            else if(bWantsToFadeOut)
            {
                cachedFloat -= Time.deltaTime * m_AlphaDecrementSpeed;
            }

            // The clamp stops the fade even though the flag stays set; for example, 0.49 + 0.02 ×
            // 3 = 0.55 is held at 0.5.
            Color NewColor = new Color(cacheColor.r, cacheColor.g, cacheColor.b, Mathf.Clamp(cachedFloat, 0.0f, MAXIMUM_ALPHA));
            m_ImageReference.color = NewColor;
        }

        //Callbacks:
        private void OnExecuteSkipEvent()
        {
            BeginFadeOutAnimation();
        }

        private void OnExecuteOnStopping()
        {
            // String-based Invoke, so the name must match BeginFadeOutAnimation exactly.
            Invoke("BeginFadeOutAnimation", 0.65f);
        }

        public void OnExecuteSpin()
        {
            // No fade-in when the manager has nothing to present.
            if(!m_MovingStickyWildManager.bShouldPresent)
            {
                return;
            }
            BeginFadeInAnimation();
        }

        public void BeginFadeInAnimation()
        {
            bWantsToFadeIn = true;
            bWantsToFadeOut = false;
        }

        public void BeginFadeOutAnimation()
        {
            bWantsToFadeIn = false;
            bWantsToFadeOut = true;
        }

    }
}
