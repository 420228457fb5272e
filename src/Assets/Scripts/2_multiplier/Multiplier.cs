/*
 * Drives an on-screen multiplier roller for the egghead slot machine. RollForMultiplier slides the
 * roller into view and cycles its digits. When the first reel stops, the event handler writes the
 * spin data's multiplier and blinks its outline. Every tween this class starts is recorded in
 * tweenAnimationList so StopAllTweening can cancel them before the next phase. ResetHide snaps the
 * roller back to its hidden spot after an optional delay. If no SlotMachineEgghead is in the
 * scene, the object turns itself off in Start and stays inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;

public class Multiplier : MonoBehaviour {
	public GameObject roller;
	public GameObject multiplierValue;

	public float animationTime = 1.5f;

	// Local editing
	[SerializeField] Vector3 rollerAppear;
	[SerializeField] Vector3 rollerHide;
	[SerializeField] Vector3 rollerAttention;

	// Local variables
	Coroutine coroutineResetHide;
	Vector3 valueDefaultPosition;
	int rollerCurrentMultiplierValue;
	List<int> tweenAnimationList;
	SlotMachineCore currentSlotMachine;

	private void Start() {
		// Deactivating here also fires OnDisable, which drops the reel-stop subscription; OnEnable
		// restores it only when a machine is found below.
		this.gameObject.SetActive(false);
		tweenAnimationList = new List<int>();
		currentSlotMachine = FindObjectOfType<SlotMachineEgghead>();
		if (currentSlotMachine != null) {
			valueDefaultPosition = multiplierValue.transform.localPosition;
			this.gameObject.SetActive(true);
			ResetHide();
		}
	}

	private void OnEnable() {
		ReelSpinManager.OnFirstReelStopEvent += TriggerMulitplierSetValue;
	}

	private void OnDisable() {
		ReelSpinManager.OnFirstReelStopEvent -= TriggerMulitplierSetValue;
	}

	/*********************
        SEALED LOGIC CODE
    *********************/
	#region Scripted logic section
	// orb spin trigger from slot game
	public void RollForMultiplier(float min = 1, float max = 9) {
		StopAllTweening();
		ResetBlinkNofication();
		StopCoroutine(coroutineResetHide);
		LeanTween.moveLocalY(roller, rollerAppear.y, animationTime).setOnComplete(() => {
			// Tweens from min to max + 1 and truncates the value in TweenValue, so with the
			// defaults each digit from 1 to 9 shows for an equal share of the 0.25 s loop.
			int tweenAnimationId = LeanTween.value(multiplierValue, TweenValue, min, max + 1, 0.25f)
			.setLoopClamp().id;
			tweenAnimationList.Add(tweenAnimationId);
		});
	}

	// to be invoke from the first slot reel spin
	void TriggerMulitplierSetValue() {
		Debug.Log("Trigger set multiplier value on first reel stop");
		if (currentSlotMachine != null) {
			SetValue(currentSlotMachine.spinManager.slotdata.multiplier);
		}
	}
	#endregion
	/********************
        END OF SEALED LOGIC CODE
    *********************/

	// Animation for signals (the component value)
	public void AnimateBlinkNotification(bool turnOn = true) {
		EasyFontTextMesh multiplierTextMesh = multiplierValue.GetComponent<EasyFontTextMesh>();
        multiplierTextMesh.EnableOutline = turnOn;

		int tweenAnimationId = LeanTween.value(multiplierValue, 0.0f, 0.5f, 0.25f)
		.setLoopPingPong(6)
		.setOnUpdate((float f) => {
			multiplierTextMesh.OutLineWidth = f;
		}).id;
		tweenAnimationList.Add(tweenAnimationId);
	}

	void ResetBlinkNofication () {
		multiplierValue.GetComponent<EasyFontTextMesh>().OutLineWidth = 0;
	}

	// Use in rollforMultiplier be activated already
	public void SetValue(int multiplier = 1) {
		Debug.Log("set the value here for the multiplier:" + multiplier);
		StopAllTweening();
		this.multiplierValue.GetComponent<EasyFontTextMesh>().Text = multiplier.ToString();
		// animation here
		AnimateBlinkNotification();
	}

	public void ResetHide(float delay = 0f) {
		coroutineResetHide = StartCoroutine(_ResetHide(delay));
	}

	void StopAllTweening() {
		foreach(int tweenId in tweenAnimationList) {
			LeanTween.cancel(tweenId);
		}
		tweenAnimationList.Clear();
	}

	// even this would work if it's delays, but just cancel for expected results
	IEnumerator _ResetHide(float delay = 0f) {
		yield return new WaitForSeconds(delay);
		StopAllTweening();
		roller.transform.localPosition = rollerHide;
	}

	// the hidden method by leantween
	void TweenValue(float value) {
		// The (int) cast truncates, so 4.87 becomes 4; this is why RollForMultiplier tweens up to
		// max + 1.
		rollerCurrentMultiplierValue = (int)value;
		this.multiplierValue.GetComponent<EasyFontTextMesh>().Text = ((int)value).ToString();
	}
}
