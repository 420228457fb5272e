/*
 * Shows a pop-up of selectable options and reports the chosen option's index through the
 * ChooseSide event. Awake gathers each option's child components into arrays indexed like option
 * and hides them, and Start wires each button to ConfirmChoose. OnSelectUI(true) resets the dim
 * layers and the selection flag, plays idle animations and pop-up music, then fades everything in.
 * ConfirmChoose accepts only the first click after each reset.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class Room3100ChooseFreeSpin : MonoBehaviour
{
	public GameObject[] option;
	public AudioClip[] audioClip;

	UnityEngine.UI.Button[] selectButton;
	tk2dSpriteAnimator[] animator;
	tk2dSprite[] sprite;
	tk2dTextMesh[] text;
	UnityEngine.UI.Image[] dimLayer;

	SpriteUtility spriteutility;
	GameAudioManager audioManager;
	CanvasGroup canvasGroup;

	/// <summary>
	/// Set by the first accepted click and cleared only by OnSelectUI(true), so each showing yields
	/// at most one ChooseSide call.
	/// </summary>
	bool hadSelect;

	public event System.Action<int> ChooseSide;

	void OnEnable()
	{
		SlotMachineEvent.OnSetCanvasGroupInteractable += SetCanvasGroupInteractable;
	}

	void OnDisable()
	{
		SlotMachineEvent.OnSetCanvasGroupInteractable -= SetCanvasGroupInteractable;
	}

	void Awake()
	{
		// Each option needs a "symbol" child with a tk2dSpriteAnimator and tk2dSprite, a
		// tk2dTextMesh, a Button and a "DimLayer" child with an Image, or the lookups below fail.
		animator = new tk2dSpriteAnimator[option.Length];
		sprite = new tk2dSprite[option.Length];
		text = new tk2dTextMesh[option.Length];
		selectButton = new UnityEngine.UI.Button[option.Length];
		dimLayer = new UnityEngine.UI.Image[option.Length];
		for (int i = 0; i < option.Length; i++)
		{
			animator[i] = option[i].transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();
			sprite[i] = animator[i].GetComponent<tk2dSprite>();
			sprite[i].color = new Color(1,1,1,0);
			text[i] = option[i].GetComponentInChildren<tk2dTextMesh>();
			text[i].color = new Color(1,1,1,0);
			selectButton[i] = option[i].GetComponentInChildren<UnityEngine.UI.Button>();
			dimLayer[i] = option[i].transform.Find("DimLayer").GetComponent<UnityEngine.UI.Image>();
			dimLayer[i].color = new Color(1,1,1,0);
		}
		gameObject.transform.localPosition = Vector3.zero;

		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.alpha = 0;
	}

	// Use this for initialization
	void Start()
	{
		for (int i = 0; i < selectButton.Length; i++)
		{
			// Copies i so each listener keeps its own index instead of sharing the loop variable,
			// which ends at Length.
			int index = i;
			selectButton[index].onClick.AddListener (() => ConfirmChoose(index));
		}
		audioManager = GameObject.FindObjectOfType<GameAudioManager>();
	}
    
	public void OnSelectUI(bool onUi)
	{
		if (onUi)
		{
			hadSelect = false;

			for (int i = 0; i < dimLayer.Length; i++)
			{
				dimLayer[i].color = new Color(1,1,1,0);
			}

			for (int i = 0; i < animator.Length; i++)
			{
				// Clip names are the index plus 201, so option 0 plays "201" here and
				// "201-Animate" when chosen.
				animator[i].Play((i + 201).ToString());
			}

			SetAlphaValue(gameObject, 0, 1, 0.1f, onUi);

			GameAudioManager.instance.baseAudio.asBGM.clip = GameAudioManager.GetInstance<Room3100AudioManager>().popUpBGM;
			GameAudioManager.instance.baseAudio.asBGM.Play();
		}
		else
		{
			SetAlphaValue(gameObject, 1, 0, 0.1f, onUi);
		}
	}

	public void SetAlphaValue(GameObject go, float from, float to, float time, bool onUi)
	{
		LeanTween.value(go, from, to, time).setOnUpdate((float value) => {
			go.GetComponent<CanvasGroup>().alpha = value;

			for (int i = 0; i < sprite.Length; i++)
			{
				sprite[i].color = new Color(1, 1, 1, value);
			}

			for (int i = 0; i < text.Length; i++)
			{
				text[i].color = new Color(1, 1, 1, value);
			}
			
		}).setOnComplete(() => {
			
			// Interactivity changes only after the fade ends, so buttons cannot be clicked while
			// fading in.
			canvasGroup.interactable = onUi;
			canvasGroup.blocksRaycasts = onUi;
		});
	}

    void ConfirmChoose(int indexSelected)
    {
		if (hadSelect)
			return;

		hadSelect = true;
    	// audioClip is indexed like option, so it needs at least as many entries.
    	audioManager.PlaySfx(audioClip[indexSelected], null, false);
    	animator[indexSelected].Play((indexSelected + 201) + "-Animate"); 

    	for (int i = 0; i < dimLayer.Length; i++)
		{
			// Dims every option except the chosen one.
			if (i != indexSelected)  CommonFunction.TweenAlpha(dimLayer[i], 0, 0.7f, 0.5f, 0);
		}
        
    	if (ChooseSide != null)
        	ChooseSide(indexSelected);
    }


    public void SetCanvasGroupInteractable(bool interactable)
    {
		// Fetches or adds the CanvasGroup if none is cached yet; only interactable is changed
		// here, not blocksRaycasts.
		if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        canvasGroup.interactable = interactable;
    }
}
