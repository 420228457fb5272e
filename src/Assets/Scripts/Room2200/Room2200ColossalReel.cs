/*
 * Plays one large animated symbol on demand and fades it by hand each frame. PlayColossalSymbol
 * finds the symbol's variant by its code offset from CSAnimalFamily and by layout pattern, then
 * enables its Animator, shows it and plays its sound. Update then moves a timer through a 0.2 s
 * fade-in, a 1.8 s hold and a 0.5 s fade-out, and hides the object once the 2.5 s total has
 * passed. Start has to run first, because it caches each variant's sprite renderers and the fade
 * curve.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2200ColossalReel : MonoBehaviour
{
    public int symbolCode;

    public ColossalPattern pattern;

    /// <summary>
    /// When ticked in the Inspector, the next Update clears it and plays symbolCode with pattern
    /// once.
    /// </summary>
    public bool test = false;

    [Space(10)]
    public ColossalSymbol[] symbol;

    private bool isPlaying = false;
    private float timer = 0;
    private float fadeInTime = 0.2f;
    private float animationDuration = 1.8f;
    private float fadeOutTime = 0.5f;

    private Color fadingColor;

    private GameObject targetSymbol;
    private Animator targetAnimator;
    private CanvasGroup targetCanversGroup;
    private SpriteRenderer[] targetSpriteRenderers;

    private AnimationCurve curve;
    private Room2200AudioManager audioManager;

    void Start()
    {
        // Both fades pass their 0..1 progress through this curve to get the alpha.
        curve = CommonFunction.CreateAnimationCurve(0f, 0f);

        audioManager = FindObjectOfType<Room2200AudioManager>();

        for (int i = 0; i < symbol.Length; i++)
        {
            // One renderer array per size variant, indexed the same way as symbolOfSize and
            // ColossalPattern.
            symbol[i].spriteRenderers = new SpriteRenderer[symbol[i].symbolOfSize.Length][];
            for (int j = 0; j < symbol[i].symbolOfSize.Length; j++)
            {
                symbol[i].spriteRenderers[j] = symbol[i].symbolOfSize[j].GetComponentsInChildren<SpriteRenderer>();
            }
        }
    }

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

            if (timer > fadeInTime + animationDuration + fadeOutTime)
            {
                isPlaying = false;
                targetSymbol.SetActive(false);
                // Restores full alpha on the now hidden object before it is reused.
                SetAlpha(1f);
            }
            else if (timer > (fadeInTime + animationDuration))
            {
                targetAnimator.enabled = false;
                // Example: at timer 2.25, progress is 1 - (2.25 - 2.0) / 0.5 = 0.5. Between 0.2
                // and 2.0 no branch matches, so the alpha stays put while the Animator plays.
                SetAlpha(curve.Evaluate(1f - (timer - fadeInTime - animationDuration) / fadeOutTime));
            }
            else if (timer <= fadeInTime)
            {
                SetAlpha(curve.Evaluate(timer / fadeInTime));
            }
        }
    }

    public void PlayColossalSymbol(int symbolCode, ColossalPattern pattern)
    {
        // Example: a code two above CSAnimalFamily selects symbol[2]; anything outside the array
        // is logged and ignored.
        int code = symbolCode - (int)SymbolType.ColossalSymbol.CSAnimalFamily;
        if (code < 0 || code >= symbol.Length)
        {
            Debug.LogError("Invalid symbolCode : " + symbolCode);
            return;
        }

        if (isPlaying)
        {
            // A new request during playback hides the current symbol and restarts the timer on the
            // new one.
            targetSymbol.SetActive(false);
        }

        targetSymbol = symbol[code].symbolOfSize[(int)pattern];
        targetAnimator = targetSymbol.GetComponent<Animator>();
        targetAnimator.enabled = true;
        targetCanversGroup = targetSymbol.GetComponent<CanvasGroup>();
        targetSpriteRenderers = symbol[code].spriteRenderers[(int)pattern];

        timer = 0f;
        isPlaying = true;

        targetSymbol.SetActive(true);

        audioManager.PlaySfx(symbol[code].sfx, null, false);
    }

	/// <summary>
	/// Returns 2.5 seconds with the current settings, so callers can wait until the symbol is gone.
	/// </summary>
	public float GetTotalAnimationTion()
	{
		float duration = fadeInTime + animationDuration + fadeOutTime;
		return duration;
	}

	private void SetAlpha(float alpha)
    {
        fadingColor = new Color(1f, 1f, 1f, alpha);

        targetCanversGroup.alpha = alpha;
        for(int i = 0; i < targetSpriteRenderers.Length; i++)
        {
            // Renderers that are already fully transparent are left alone; all others are set to
            // white at the given alpha.
            if (targetSpriteRenderers[i].color.a > 0)
            {
                targetSpriteRenderers[i].color = fadingColor;
            }
        }
    }

    [System.Serializable]
    public class ColossalSymbol
    {
        public AudioClip sfx;
        public GameObject[] symbolOfSize;
        [HideInInspector]
        public SpriteRenderer[][] spriteRenderers;
    }

    /// <summary>
    /// These values index symbolOfSize and spriteRenderers directly.
    /// </summary>
    public enum ColossalPattern
    {
        _5x3 = 0,
        _4x3_Left = 1,
        _4x3_Right = 2,
        _3x3_Left = 3,
        _3x3_Mid = 4,
        _3x3_Right = 5,
    }
}
