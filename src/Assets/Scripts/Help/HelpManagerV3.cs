/*
 * Runs a paged help pop-up: an animator shows and hides the panel, and each page in pageHolder is
 * visible only while its scale is 1, with hidden pages at 0. OnEnable and OnDisable attach and
 * detach the previous, next and continue handlers. Previous and next wrap currentPage around the
 * page count, and continue clears pop-ups through the top bar. Show(bool) opens in browsing mode
 * with the arrows visible. Show(int) jumps to one page in continue mode and, if the panel is
 * already open, first waits animationTime. isActive stops a repeated Show call from replaying the
 * same clip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
	public class HelpManagerV3 : HelpManager {
		// the help pages the jackpot games open (Show(int)); no caller or page shows their numbers: in the order of the callers
		public static class Type { public const int GetOne = 0; public const int JackpotV2 = 1; }
		[Space (5), Header("Animator")]
		public Animator showAnimator;

		[Header("Layout")]
		public GameObject normalBackground;
		public GameObject extendedBackground;
		public GameObject[] pageHolder;
		[Header("Button")]
		public GameObject[] previousPageButton;
		public GameObject[] nextPageButton;
		public GameObject[] continueButton;

		public float animationTime = 0.3f;
		public string idleClip = "idle";
		public string showClip = "show";
		public string hideClip = "hide";

		protected int currentPage;
		protected bool isActive;
		protected AnimationCurve openPageCurve;
		protected AnimationCurve closePageCurve;
		protected Coroutine openPageCo;

		protected override void OnEnable () {
			base.OnEnable ();
			AddListenerToButton (previousPageButton, OnClickPreviousPage);
			AddListenerToButton (nextPageButton, OnClickNextPage);
			AddListenerToButton (continueButton, OnClickContinue);
		}

		protected override void OnDisable () {
			base.OnDisable ();
			RemoveClickListener (previousPageButton);
			RemoveClickListener (nextPageButton);
			RemoveClickListener (continueButton);
		}

		/// <summary>
		/// The open curve rises from 0 with slope 2, overshoots to 1.05 at 0.9 and settles flat at
		/// 1. The close curve dips to -0.05 at 0.1 before climbing to 1 with slope 2. Both are
		/// handed to TweenScale in ShowPage.
		/// </summary>
		protected void Awake () {
			this.openPageCurve = new AnimationCurve ();
			this.openPageCurve.AddKey (new Keyframe (0f, 0, 2, 2));
			this.openPageCurve.AddKey (new Keyframe (0.9f, 1.05f));
			this.openPageCurve.AddKey (new Keyframe (1f, 1f, 0, 0));

			this.closePageCurve = new AnimationCurve ();
			this.closePageCurve.AddKey (new Keyframe (0f, 0, 0, 0));
			this.closePageCurve.AddKey (new Keyframe (0.1f, -0.05f));
			this.closePageCurve.AddKey (new Keyframe (1f, 1f, 2, 2));
		}

		/// <summary>
		/// Every page is set active here, so from then on only its scale decides whether it shows.
		/// currentPage gets scale 1 and all others (0,0,1); it is 0 unless Show(int) ran first.
		/// </summary>
		protected void Start () {
			this.gameObject.SetActive (true);
			if (showAnimator != null) showAnimator.Play (idleClip);
			foreach (var popUp in pageHolder) {
				if (popUp != null) {
					popUp.SetActive (true);
				}
			}
			ShowPage (currentPage, true);
		}

		public static HelpManagerV3 GetInstance () {
			return (HelpManagerV3)HelpManager.instance;
		}

		public override void Show (bool isShow = true) {
			// A second Show(true) while open, or Show(false) while closed, returns without
			// replaying a clip.
			if (isShow == isActive) {
				return;
			}
			if (isShow) {
				// Browsing mode: the arrows and normal background are on and continue is off.
				ToggleContinueButton (false);
				showAnimator.Play (showClip);
				isActive = true;
			} else {
				showAnimator.Play (hideClip);
				isActive = false;
			}
		}

		public override void Show (int pageIndex, bool useCloseButton = false) {
			// Set before either branch so the arrows later move on from this page.
			currentPage = pageIndex;
			if (isActive) {
				SM_TopUIBarManager.Instance.ClearAllPopUp ();
				GameAudioManager.instance.UIButtonSfx (GameAudioManager.instance.clip.topUIBtnSfx);
				// While the delay runs isActive reads false, so Show(false) in that window returns
				// without hideClip, and the callback still reopens the panel.
				isActive = false;
				CommonFunction.DelayCall (this, animationTime, () => {
					ShowPage (pageIndex, true);
					ToggleContinueButton (true);
					showAnimator.Play (showClip);
					isActive = true;
				});
			}else{
				ShowPage (pageIndex, true);
				ToggleContinueButton (true);
				showAnimator.Play (showClip);
				isActive = true;
			}
		}

		protected void ShowPage(int targetPage, bool isInstant = false) {
			// Only the opening tween is tracked and stopped; closing tweens started earlier keep
			// running.
			if (openPageCo != null) {
				StopCoroutine (openPageCo);
			}
			if (!isInstant) {
				GameAudioManager.instance.UIButtonSfx (GameAudioManager.instance.clip.paytablePaging);
			}
			for (int i = 0; i < pageHolder.Length; i++) {
				if (pageHolder [i] != null) {
					if (isInstant) {
						pageHolder [i].transform.localScale = (i == targetPage) ? Vector3.one : new Vector3 (0, 0, 1);
					} else if (i == targetPage) {
						// The tween starts from the page's current x scale, so a page caught
						// halfway through closing grows from there rather than from 0.
						openPageCo = CommonFunction.TweenScale (this, pageHolder [i], Axis.XY, pageHolder [i].transform.localScale.x, 1f, 0.1f, 0.1f, null, openPageCurve);
					} else {
						CommonFunction.TweenScale (pageHolder [i], Axis.XY, pageHolder [i].transform.localScale.x, 0f, 0.1f, 0f, null, closePageCurve);
					}
				}
			}
		}

		/// <summary>
		/// true means continue mode: continue buttons and extended background on, arrows and normal
		/// background off; false reverses each. The backgrounds switch only when both are assigned.
		/// </summary>
		protected void ToggleContinueButton (bool isShow) {
			foreach (var button in continueButton) {
				if (button != null) {
					button.SetActive (isShow);
				}
			}
			foreach (var button in previousPageButton) {
				if (button != null) {
					button.SetActive (!isShow);
				}
			}
			foreach (var button in nextPageButton) {
				if (button != null) {
					button.SetActive (!isShow);
				}
			}

			if(normalBackground != null && extendedBackground != null){
				normalBackground.SetActive (!isShow);
				extendedBackground.SetActive (isShow);
			}
		}

		/// <summary>
		/// Unity Buttons get a wrapping lambda, while tk2d items get the delegate itself so
		/// RemoveClickListener can subtract it again.
		/// </summary>
		protected void AddListenerToButton (GameObject[] buttonArray, Action call) {
			foreach (var bObj in buttonArray) {
				if (bObj.GetComponent<Button> () != null) {
					bObj.GetComponent<Button> ().onClick.AddListener (() => {
						call();
					});
				} else if (bObj.GetComponent<tk2dUIItem> () != null) {
					bObj.GetComponent<tk2dUIItem> ().OnClick += call;
				} else {
					Debug.LogError ("No button component found in GameObject : " + bObj.name);
				}
			}
		}

		/// <summary>
		/// Unity Buttons lose every listener, including any added elsewhere. tk2d items remove the
		/// handler picked by which field array was passed, so only these three arrays work here.
		/// </summary>
		protected void RemoveClickListener (GameObject[] buttonArray) {
			foreach (var bObj in buttonArray) {
				if (bObj.GetComponent<Button> () != null) {
					bObj.GetComponent<Button> ().onClick.RemoveAllListeners ();
				} else if (bObj.GetComponent<tk2dUIItem> () != null) {
					Action call = (buttonArray == previousPageButton) ? (Action)OnClickPreviousPage : (buttonArray == nextPageButton) ? (Action)OnClickNextPage : (Action)OnClickContinue;
					bObj.GetComponent<tk2dUIItem> ().OnClick -= call;
				} else {
					Debug.LogError ("No button component found in GameObject : " + bObj.name);
				}
			}
		}

		protected void OnClickPreviousPage () {
			// With 4 pages, previous from 0 goes to 3, and next from 3 goes back to 0.
			currentPage = (currentPage <= 0) ? pageHolder.Length - 1 : currentPage - 1;
			ShowPage (currentPage);
		}

		protected void OnClickNextPage () {
			currentPage = (currentPage >= pageHolder.Length - 1) ? 0 : currentPage + 1;
			ShowPage (currentPage);
		}

		protected virtual void OnClickContinue () {
			SM_TopUIBarManager.Instance.ClearAllPopUp ();
			GameAudioManager.instance.UIButtonSfx (GameAudioManager.instance.clip.topUIBtnSfx);
		}
	}
}
