/*
 * A four-option choice panel that fades in and out through its CanvasGroup and the tk2d sprites,
 * and handles the first button click. The click plays that option's sound, effect and animation,
 * then raises ChooseSide with a value from 5 to 8 after a delay. Awake hides everything and Start
 * wires the buttons. OnSelectUI(true) clears hadSelect and fades the panel in. Clicks are only
 * accepted once the fade-in tween finishes. Further clicks are ignored until the panel is shown
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
public class Room2400FsChooseUI : MonoBehaviour, ILanguageManager {

    public GameObject stoneHolder;
    public tk2dSpriteAnimator[] animator;
    public GameObject[] selectButton;
    public GameObject[] clickEffectObject;
    public AudioClip[] audioClip;

    public GameObject[] englishObject;
    public GameObject[] chineseObject;
    public Sprite englishButton;
    public Sprite chineseButton;

    public event System.Action<int> ChooseSide;

    /// <summary>
    /// Matches animator by index and is filled in Awake, so each fade can set its alpha.
    /// </summary>
    private tk2dSprite[] sprite;

    private SpriteUtility spriteutility;
    private GameAudioManager audioManager;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Set by the first accepted click and cleared only when OnSelectUI(true) runs.
    /// </summary>
    private bool hadSelect;

    private void OnEnable() {
        SlotMachineEvent.OnSetCanvasGroupInteractable += SetCanvasGroupInteractable;
    }

    private void OnDisable() {
        SlotMachineEvent.OnSetCanvasGroupInteractable -= SetCanvasGroupInteractable;
    }

    private void Awake() {
        gameObject.transform.localPosition = Vector3.zero;
        stoneHolder.SetActive(false);
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        for (int i = 0; i < clickEffectObject.Length; i++) {
            clickEffectObject[i].SetActive(false);
        }
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0;
        // Sprites start fully transparent to match the CanvasGroup alpha of 0 set above.
        sprite = new tk2dSprite[animator.Length];
        for (int i = 0; i < sprite.Length; i++) {
            sprite[i] = animator[i].GetComponent<tk2dSprite>();
            sprite[i].color = new Color(1, 1, 1, 0);
        }
    }

    void Start () {
        // Buttons 0 to 3 send values 5 to 8; ConfirmChoose subtracts 5 to get back the array
        // index.
        selectButton[0].GetComponent<Button>().onClick.AddListener(() => ConfirmChoose(5));
        selectButton[1].GetComponent<Button>().onClick.AddListener(() => ConfirmChoose(6));
        selectButton[2].GetComponent<Button>().onClick.AddListener(() => ConfirmChoose(7));
        selectButton[3].GetComponent<Button>().onClick.AddListener(() => ConfirmChoose(8));
        audioManager = FindObjectOfType<GameAudioManager>();
        LanguageManager.Register(this);
    }

    public void OnSelectUI(bool onUi) {
        if (onUi) {
            hadSelect = false;
            for (int i = 0; i < clickEffectObject.Length; i++) {
                clickEffectObject[i].SetActive(false);
            }
            for (int i = 0; i < animator.Length; i++) {
                // Idle clip names are 201 plus the index, so animator 2 plays "203".
                animator[i].Play((201 + i).ToString());
            }
            SetAlphaValue(gameObject, 0, 1, 0.1f, onUi);
        }
        else {
            SetAlphaValue(gameObject, 1, 0, 0.1f, onUi);
        }
    }

    public void SetAlphaValue(GameObject go, float from, float to, float time, bool onUi) {
        // Interactability and stoneHolder change only on completion, so the buttons stay unusable
        // while the panel fades.
        LeanTween.value(go, from, to, time).setOnUpdate((float value) => {
            go.GetComponent<CanvasGroup>().alpha = value;
            for (int i = 0; i < sprite.Length; i++) {
                sprite[i].color = new Color(1, 1, 1, value);
            }
        }).setOnComplete(() => {
            canvasGroup.interactable = onUi;
            canvasGroup.blocksRaycasts = onUi;
            stoneHolder.SetActive(onUi);
        });
    }

    public void ChangeLanguage(LanguageData data) {
        // Only EN and CN switch objects on; any other locale hides both sets and gives the buttons
        // chineseButton.
        for (int i = 0; i < englishObject.Length; i++) {
            englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
        }
        for (int i = 0; i < chineseObject.Length; i++) {
            chineseObject[i].SetActive(data.localeCode == LocaleCode.CN);
        }
        for (int i = 0; i < selectButton.Length; i++) {
            selectButton[i].GetComponent<Image>().sprite = data.localeCode == LocaleCode.EN ? englishButton : chineseButton;
        }
    }

    private void ConfirmChoose(int indexSelected) {
        if (hadSelect) {
            return;
        }
        hadSelect = true;
        // Example: value 7 uses audioClip[2] and clickEffectObject[2], then plays "203-Animate"
        // (196 + 7), matching that slot's idle clip "203".
        audioManager.PlaySfx(audioClip[indexSelected - 5]);
        clickEffectObject[indexSelected - 5].SetActive(true);
        
        animator[indexSelected - 5].Play((196 + indexSelected) + "-Animate");
        // The event fires 3.8 seconds later; if nothing is subscribed, no call is made.
        this.DelayCall(3.8f, () => {
            if (ChooseSide != null) {
                ChooseSide(indexSelected);
            }
        });
    }

    public void SetCanvasGroupInteractable(bool interactable) {
        // Finds or adds a CanvasGroup when none is cached. It only sets interactable and leaves
        // blocksRaycasts unchanged.
        if (canvasGroup == null) {
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null) {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }
        canvasGroup.interactable = interactable;
    }
}
