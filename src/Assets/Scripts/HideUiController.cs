/*
 * Fades a canvas group out after a stretch with no button held down, and brings it back when one
 * is pressed. Start hooks pointer-down and pointer-up handlers onto every configured EventTrigger,
 * and these keep a count of held buttons. Update runs the idle timer only while that count is zero
 * or less. Fading out turns topLayer on at the end, and fading in turns it off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoDex.Fish4 {
public class HideUiController : MonoBehaviour {
	[SerializeField] private CanvasGroup 			  uiGroup;
	[SerializeField] private EventTrigger[]			  button;
	[SerializeField] private GameObject 			  topLayer;
	[SerializeField] private float						hideTime = 5;
	[SerializeField] private int						  numButtonClick;
	private float							  		  curTime;
	void Start() {
		this.numButtonClick = 0;
		this.curTime = 0.0f;
		// The same two Entry objects are added to every trigger, so all buttons share these two
		// listeners.
		var entryUp = new EventTrigger.Entry();
		entryUp.eventID = EventTriggerType.PointerUp;
		entryUp.callback.AddListener((data) => { ButtonUp((PointerEventData)data); });
		var entryDown = new EventTrigger.Entry();
		entryDown.eventID = EventTriggerType.PointerDown;
		entryDown.callback.AddListener((data) => { ButtonDown((PointerEventData)data); });
		for (int i = 0; i < this.button.Length; i++) {
			this.button[i].triggers.Add(entryDown);
			this.button[i].triggers.Add(entryUp);
		}
	}

	void Update() {
		// Holding any button stops the idle timer, so the UI never hides while a press is active.
		if (this.numButtonClick <= 0) {
			this.curTime += Time.deltaTime;
			if (this.curTime >= this.hideTime) {
				this.curTime = 0.0f;
				// Below 0.9 the fade-out is already running or finished, so no second tween
				// starts.
				if (this.uiGroup.alpha >= 0.9f) {
					LeanTween.value(this.gameObject, 1.0f, 0.0f, 0.2f).setOnUpdate((float value) => {
						this.uiGroup.alpha = value;
					}).setOnComplete(()=>{
						this.topLayer.SetActive(true);
					});
				}
			}
		}
	}

	private void ButtonDown(PointerEventData data) {
		if (this.numButtonClick <= 0 && this.uiGroup.alpha <= 0.0f) {
			LeanTween.value(this.gameObject, 0.0f, 1.0f, 0.2f).setOnUpdate((float value) => {
				this.uiGroup.alpha = value;
			}).setOnComplete(()=>{
				this.topLayer.SetActive(false);
			});
		}
		else if (this.numButtonClick <= 0 && this.uiGroup.alpha < 1.0f){
			this.uiGroup.alpha = 1.0f;
			this.topLayer.SetActive(false);
		}
		this.curTime = 0.0f;
		this.numButtonClick++;
	}

	private void ButtonUp(PointerEventData data) {
		this.numButtonClick--;
	}
}
}
