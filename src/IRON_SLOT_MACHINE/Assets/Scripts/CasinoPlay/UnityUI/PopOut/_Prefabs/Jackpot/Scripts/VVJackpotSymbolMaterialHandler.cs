/*
 * Drives the look of one jackpot reel symbol through its MeshRenderer material. Shared static data
 * (two symbol ScriptableObjects and a base material) is loaded from Resources when an instance
 * awakes and finds any of it missing, and three shared materials are built from it. Each symbol
 * then shows the winning or losing material: relevant symbols are set to losing, the others by an
 * even coin flip. When its reel stops, OnReelStopped copies the current material and fades opacity
 * and emission frame by frame, while PlayBlinkingAnimation starts an emission blink that Update
 * drives along BlinkingCurve.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class VVJackpotSymbolMaterialHandler : MonoBehaviour
    {
        #region Fields

        #region Serialized
        [SerializeField]
        private MeshRenderer m_SymbolObjectMeshRenderer;
        #endregion

        #region Constant Values
        /// <summary>
        /// Static fields rather than constants, so a change at runtime applies to every symbol at
        /// once.
        /// </summary>
        public static float HighlightEmmisivePower = 3.0f;
        public static float OpacityValueOnEnded = 0.7f;
        public static float FadeAnimationDurtaion = 0.2f;
        public static float BlinkingAnimationDuration = 1.5f;
        #endregion

        #region Materials
        public static JackpotSymbolSO WinningSymbolData;
        public static JackpotSymbolSO LosingSymbolData;

        public static Material BaseMaterialForSymbols;
        private static Material m_NormalWinningSymbol;
        private static Material m_NormalLosingSymbol;
        private static Material m_HighlightedWinningSymbol;
        #endregion

        #region Animation Values

        #region Fading
        private float m_FadeAccumulator;
        #endregion

        #region Blinking
        private float m_BlinkAccumulator;

        private bool bWantsToBlink;
        #endregion

        #endregion

        #region Symbol Prob
        [SerializeField]
        private bool bIsRelevantSymbol;
        private bool bWinningSymbol;
        #endregion

        #region VZV
        public AnimationCurve BlinkingCurve;
        private static int RandomizeSeedIncremental = 0;
        #endregion

        #endregion

        #region MonoBehavior functions
        private void Awake()
        {
            bool bLoadedFromResources = true;
            bool bInitialized = true;

            //check for resources
            bLoadedFromResources = bLoadedFromResources && WinningSymbolData != null;
            bLoadedFromResources = bLoadedFromResources && LosingSymbolData != null;
            bLoadedFromResources = bLoadedFromResources && BaseMaterialForSymbols != null;


            //check for materials
            bInitialized = bInitialized && m_NormalWinningSymbol != null;
            bInitialized = bInitialized && m_NormalLosingSymbol != null;
            bInitialized = bInitialized && m_HighlightedWinningSymbol != null;

            // Runs when any of the three resources is missing, and then reloads all three.
            if (!bLoadedFromResources)
            {
                LoadResources();
            }

            // Init runs after LoadResources so the base material is in place; if it is still null,
            // Init returns and the shared materials stay null.
            if (!bInitialized)
            {
                Init();
            }

            if (m_SymbolObjectMeshRenderer == null)
            {
                m_SymbolObjectMeshRenderer = GetComponent<MeshRenderer>();
            }
            // Comes after the renderer lookup because choosing a material assigns it to the
            // renderer.
            StartRandomizingSymbol();

        }

        private void OnDestroy()
        {
            ClearData();
        }
        private void Update()
        {
            if (bWantsToBlink)
            {
                // The flag is tested before the accumulator grows, so one more frame runs past the
                // duration and the curve input is clamped to 1; for example, with a 1.5 s duration
                // and 0.75 s elapsed, the curve is read at 0.5.
                bWantsToBlink = m_BlinkAccumulator <= BlinkingAnimationDuration;
                float CurrentBlinkAnimationValue = BlinkingCurve.Evaluate(Mathf.Min(m_BlinkAccumulator / BlinkingAnimationDuration, 1.0f));
                m_SymbolObjectMeshRenderer.material.SetFloat("_EmmisiveStrength", CurrentBlinkAnimationValue);
                m_BlinkAccumulator += Time.deltaTime;
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Actor for loading and creating the neccessary things for this symbol materials;
        /// </summary>
        private void LoadResources()
        {
            // Paths are relative to a Resources folder, and Resources.Load returns null for a path
            // it cannot find.
            WinningSymbolData = Resources.Load<JackpotSymbolSO>("ScriptableObjects/VVJackpotPassSymbol");
            LosingSymbolData = Resources.Load<JackpotSymbolSO>("ScriptableObjects/VVJackpotFailSymbol");
            BaseMaterialForSymbols = Resources.Load<Material>("Shader/M_JackpotSymbol");
        }

        /// <summary>
        /// Initialization of this symbol;
        /// </summary>
        private void Init()
        {
            if (BaseMaterialForSymbols == null)
            {
                return;
            }

            m_NormalWinningSymbol = new Material(BaseMaterialForSymbols);
            m_NormalWinningSymbol.name = "Wining Symbol Material";
            m_NormalWinningSymbol.SetTexture("_SymbolTexture", WinningSymbolData.SymbolTexture);


            m_NormalLosingSymbol = new Material(BaseMaterialForSymbols);
            m_NormalLosingSymbol.name = "Losing Symbol Material";
            m_NormalLosingSymbol.SetTexture("_SymbolTexture", LosingSymbolData.SymbolTexture);


            m_HighlightedWinningSymbol = new Material(BaseMaterialForSymbols);
            m_HighlightedWinningSymbol.name = "Highlighted Symbol Material";
            // Only the emission strength is set, so this material keeps whatever symbol texture
            // the base material carries.
            m_HighlightedWinningSymbol.SetFloat("_EmmisiveStrength", HighlightEmmisivePower);


        }
        
        private void ClearData()
        {
            // Only the shared statics are cleared, so the next Awake rebuilds them, while
            // renderers that already hold these materials keep their references.
            m_NormalWinningSymbol = null;
            m_NormalLosingSymbol = null;
            m_HighlightedWinningSymbol = null;
        }

        /// <summary>
        /// Symbol Reset;
        /// </summary>
        public void Reset()
        {
            // The symbol is re-rolled, then blinking stops and both accumulators are zeroed so
            // that the next fade and blink start from the beginning.
            StartRandomizingSymbol();
            bWantsToBlink = false;

            m_FadeAccumulator = 0.0f;
            m_BlinkAccumulator = 0.0f;
        }

        /// <summary>
        /// Starter for the symbol randomization and symbol probability logic.
        /// </summary>
        public void StartRandomizingSymbol()
        {
            if (bIsRelevantSymbol)
            {
                ChangeMaterialTo(false);
                return;
            }

            RandomizeSeedIncremental += 1;

            // The int overload returns 0 to 99, so the check below matches 50 of 100 values, an
            // even chance.
            int RollResult = Mathf.RoundToInt(UnityEngine.Random.Range(0, 100));

            bWinningSymbol = RollResult >= 50;

            ChangeMaterialTo(bWinningSymbol);
        }

        /// <summary>
        /// Void state function for changing the material for displaying purpose.
        /// </summary>
        /// <param name="bWin"></param>
        public void ChangeMaterialTo(bool bWin)
        {
            // Keeps bWinningSymbol in step with the displayed material, which OnReelStopped and
            // PlayBlinkingAnimation rely on.
            bWinningSymbol = bWin;
            m_SymbolObjectMeshRenderer.material = (bWin) ? m_NormalWinningSymbol : m_NormalLosingSymbol;
        }

        /// <summary>
        /// Function call when called when reel stopped event happened, this should play any sort of animation based on the symbol status;
        /// </summary>
        public void OnReelStopped()
        {
            // Each call works on a copy so that opacity and emission changes never alter the
            // shared materials used by other symbols. A relevant winning symbol gets one fade step
            // that changes nothing, a relevant losing symbol is left untouched, and other symbols
            // fade.
            Material ReferenceMat = new Material(m_SymbolObjectMeshRenderer.material);
            if (bWinningSymbol && bIsRelevantSymbol)
            {
                m_SymbolObjectMeshRenderer.material = ReferenceMat;
                PlayFadeAnimation();

            }
            else if (!bIsRelevantSymbol)
            {
                m_SymbolObjectMeshRenderer.material = ReferenceMat;
                PlayFadeAnimation();
            }
        }

        /// <summary>
        /// Return a float the animation's runtime.
        /// </summary>
        /// <returns></returns>
        public float PlayBlinkingAnimation()
        {
            // Only winning symbols blink, and callers can wait the returned time. Blink time is
            // zeroed only in Reset, so a repeat blink without Reset finds the accumulator already
            // past the duration and ends after one frame.
            bWantsToBlink = bWinningSymbol;

            return bWantsToBlink ? BlinkingAnimationDuration : 0.1f;
        }

        /// <summary>
        /// Secondary animation for reel on stopped event.
        /// </summary>
        private void PlayFadeAnimation()
        {
            // The progress is taken before the accumulator grows; for example, with a 0.2 s
            // duration and 0.1 s elapsed, t is 0.5, which gives opacity 0.85 and emission 1.5.
            float DeltaTimeAnimation = Mathf.Min(1.0f, m_FadeAccumulator / FadeAnimationDurtaion);
            if (DeltaTimeAnimation >= 1.0f)
            {
                return;
            }

            m_FadeAccumulator += Time.deltaTime;

            if (bWinningSymbol && bIsRelevantSymbol)
            {
                return;
            }

            m_SymbolObjectMeshRenderer.material.SetFloat("_Opacity", Mathf.Lerp(1, OpacityValueOnEnded, DeltaTimeAnimation));
            m_SymbolObjectMeshRenderer.material.SetFloat("_EmmisiveStrength", Mathf.Lerp(2, 1, DeltaTimeAnimation));
            // Rescheduling OnReelStopped after one frame's time repeats the copy and fade step
            // each frame until the progress reaches 1.
            Invoke("OnReelStopped", Time.deltaTime);
        }
        #endregion
    }
}
