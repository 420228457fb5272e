/*
 * Plays a large symbol animation sized to one of several reel-area patterns: it fades the symbol
 * in, lets its Animator run, then fades it out. Start caches each size variant's sprite renderers
 * and hides every variant. PlayColossalSymbol picks a variant by symbol id and pattern and arms a
 * timer, which Update advances through the fade-in, hold and fade-out phases. SetAlpha applies
 * each fade step to the variant's CanvasGroup and sprites, and GetTotalAnimationTion reports the
 * same total length so callers can wait for it.
 */
using UnityEngine;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

/// <summary>
/// This class is for playing the colossal symbol animation during transfiguration
/// </summary>
public class Room2400MegaSymbol : MonoBehaviour
{

    [Space(10)]
    public float fadeInTime = 0.2f;
    /// <summary>
    /// Added to the animation duration, so a negative value starts the fade-out before the clip's
    /// own length ends.
    /// </summary>
    public float animationExtendTime = -0.2f;
    public float fadeOutTime = 0.5f;
    public MegaSymbolPattern pattern;
    public int symbolCode;
    [Space(10)]
    public ColossalSymbol[] symbol;
    [System.Serializable]
    public class ColossalSymbol
    {
        /// <summary>
        /// Matched against the symbolCode passed in; the first entry with a matching id is used.
        /// </summary>
        public int symbolId = 0;
        public float animationDuration = 0f;
        public AudioClip sfx = null;
        /// <summary>
        /// Indexed by MegaSymbolPattern cast to int, so entry 0 is the _4x5 variant and entry 5 is
        /// _4x3_Right; all six entries must be present for every pattern to be playable.
        /// </summary>
        public GameObject[] symbolOfSize = null;
        [HideInInspector]
        public SpriteRenderer[][] spriteRenderers;
    }
    public enum MegaSymbolPattern
    {
        _4x5,
        _4x4_Left,
        _4x4_Right,
        _4x3_Left,
        _4x3_Mid,
        _4x3_Right
    }
    private float targetAnimationDuration = 0f;
    private bool isPlaying = false;
    private float timer = 0;
    private Color fadingColor;
    private GameObject targetSymbol;
    private Animator targetAnimator;
    private CanvasGroup targetCanversGroup;
    private SpriteRenderer[] targetSpriteRenderers;
    private AnimationCurve curve;
    private Room2400AudioManager audioManager;
    void Start()
    {
        curve = CommonFunction.CreateAnimationCurve();
        audioManager = FindObjectOfType<Room2400AudioManager>();
        for (int i = 0; i < symbol.Length; i++)
        {
            symbol[i].spriteRenderers = new SpriteRenderer[symbol[i].symbolOfSize.Length][];
            for (int j = 0; j < symbol[i].symbolOfSize.Length; j++)
            {
                symbol[i].spriteRenderers[j] = symbol[i].symbolOfSize[j].GetComponentsInChildren<SpriteRenderer>();
                symbol[i].symbolOfSize[j].SetActive(false);
            }
        }
    }
    public bool test;

    void Update()
    {
        if (test)
        {
            test = false;
            PlayColossalSymbol(symbolCode, pattern);
        }

        if (isPlaying)
        {
            timer += Time.deltaTime;
            // Timeline with default times and a 2 s clip: the fade-in runs from 0 to 0.2 s, and
            // the fade-out runs from 0.2 + 2 − 0.2 = 2.0 s to 2.5 s. After that the symbol is
            // hidden and its alpha reset to 1, so the next play starts from visible sprites.
            if (timer > fadeInTime + targetAnimationDuration + animationExtendTime + fadeOutTime)
            {
                isPlaying = false;
                targetSymbol.SetActive(false);
                SetAlpha(1);
            }
            else if (timer > fadeInTime + targetAnimationDuration + animationExtendTime)
            {
                targetAnimator.enabled = false;
                // The fade-out factor falls from 1 to 0; at timer 2.25 in that example it is 1 −
                // 0.25/0.5 = 0.5 before the curve is applied. Between fade-in and fade-out the
                // alpha is left as the fade-in last set it.
                SetAlpha(curve.Evaluate(1 - (timer - (fadeInTime + targetAnimationDuration + animationExtendTime))/ fadeOutTime));
            }
            else if (timer <= fadeInTime)
            {
                SetAlpha(curve.Evaluate(timer/fadeInTime));
            }
        }
    }

    /// <summary>
    /// Play specific colossal symbol
    /// </summary>
    public void PlayColossalSymbol(int symbolCode, MegaSymbolPattern pattern)
    {
        int symbolIndex = GetSymbolIndex(symbolCode);
        if (symbolIndex < 0)
        {
            Debug.LogError("Invalid symbolCode : " + symbolCode);
            return;
        }

        // A new play hides the previous variant so only one shows at a time.
        if (isPlaying)
        {
            targetSymbol.SetActive(false);
        }
        targetAnimationDuration = symbol[symbolIndex].animationDuration;
        targetSymbol = symbol[symbolIndex].symbolOfSize[(int)pattern];
        targetAnimator = targetSymbol.GetComponent<Animator>();
        targetAnimator.enabled = true;
        targetCanversGroup = targetSymbol.GetComponent<CanvasGroup>();
        targetSpriteRenderers = symbol[symbolIndex].spriteRenderers[(int)pattern];
        timer = 0;
        isPlaying = true;
        // Starts just above zero because SetAlpha skips renderers whose alpha is already 0;
        // writing 0 here would drop every sprite from the rest of the fade.
        SetAlpha(0.01f);
        targetSymbol.SetActive(true);
        if (symbol[symbolIndex].sfx != null)
        {
            audioManager.PlaySfx(symbol[symbolIndex].sfx);
        }
    }

    /// <summary>
    /// Return the total duration of the symbol's animation
    /// </summary>
    public float GetTotalAnimationTion(int symbolCode)
    {
        int symbolIndex = GetSymbolIndex(symbolCode);
        if (symbolIndex < 0)
        {
            Debug.LogError("Invalid symbolCode : " + symbolCode);
            return 0;
        }
        else
        {
            return fadeInTime + symbol[symbolIndex].animationDuration + animationExtendTime + fadeOutTime;
        }
    }

    /// <summary>
    /// Linear search returning the first index whose symbolId matches, or -1 when none does.
    /// </summary>
    private int GetSymbolIndex(int symbolCode)
    {
        int symbolIndex = -1;
        for (int i = 0; i < symbol.Length; i++)
        {
            if(symbol[i].symbolId == symbolCode)
            {
                symbolIndex = i;
                break;
            }
        }
        return symbolIndex;
    }

    /// <summary>
    /// Set alpha for the target symbol
    /// </summary>
    private void SetAlpha(float alpha)
    {
        // Every included sprite gets white with the given alpha, so its tint is replaced along
        // with the CanvasGroup's alpha.
        fadingColor = new Color(1f, 1f, 1f, alpha);
        targetCanversGroup.alpha = alpha;
        for (int i = 0; i < targetSpriteRenderers.Length; i++)
        {
            if (targetSpriteRenderers[i].color.a > 0) //Skip object that is originally disabled
                targetSpriteRenderers[i].color = fadingColor;
        }
    }
}
