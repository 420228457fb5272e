/*
 * Drives a single reusable modal popup: each public ShowPopup overload resets the shared panel,
 * wires zero, one or two buttons, then scales the panel in, and every button click scales it out
 * before running its callback. ResetPopup is the shared step that hides the loading panel, dim
 * background, default panel and both buttons, so every show starts from a clean state. Awake
 * resets and hides the whole popup root, and instances can be spawned from a Resources prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using Shell.Stucture;
using BriveMex.Language;

namespace BriveMex
{
	public class PopupManager : Shell.Stucture.Singleton<PopupManager>
	{
		#region serialize fields
		/// <summary>
		/// The root is activated on each show but is only hidden again in Awake; ResetPopup leaves
		/// it on.
		/// </summary>
		[Header("Popup")]
		[SerializeField] private RectTransform popupParent = null;
		[SerializeField] private RectTransform loadingPanel = null;
		[SerializeField] private Image dimBg = null;

		[Header("Popup Default")]
		[SerializeField] private RectTransform popupDefaultPanel = null;
		[SerializeField] private Button btnDefaultOne = null;
		[SerializeField] private Button btnDefaultTwo = null;

		[Space(5)]
		[Header("Loading Normal")]
		[SerializeField] private CanvasGroup parentNormal = null;

		[Header("IphoneX blocker")]
		[SerializeField] private RectTransform panelBlocker;

		[SerializeField] private List<string> excludeGameRoom;
		#endregion

		#region private members
		private Vector3 defaultInternalScale = Vector3.zero;
		private bool isActive = false;
		private bool isLoadingActive = false;
		private bool isProgressStarted = false;

		private int currentLoadingCounter = 0;
		private int maxLoadingCounter = 0;
		#endregion

		/// <summary>
		/// Spawns a fresh copy of the popup prefab from Resources and returns its PopupManager
		/// component.
		/// </summary>
		public static PopupManager GetPopupResourcesInstance()
		{
			return Instantiate(Resources.Load<GameObject>("Prefabs/PopupParent")).GetComponent<PopupManager>();
		}

		protected override void Awake()
		{
			base.Awake();
			ResetPopup();
			popupParent.gameObject.SetActive(false);
		}

		#region Externals
		public void ShowPopup(string _desc)
		{
			ResetPopup();
			ShowPopup(popupDefaultPanel);
		}

		public void SetBlockerActive(bool toActive)
		{
			panelBlocker.gameObject.SetActive(toActive);
		}

		public void ShowPopup(string _desc, string _button1Text , Action _button1Callback)
		{
			Debug.LogError("showing " + _desc);
			ResetPopup();

			btnDefaultOne.gameObject.SetActive(true);
			btnDefaultOne.GetComponentInChildren<Text>().text = _button1Text;
			// The same buttons serve every popup, so old listeners are cleared to stop earlier
			// callbacks from also firing.
			btnDefaultOne.onClick.RemoveAllListeners();
			btnDefaultOne.onClick.AddListener(()=>
			{
				HidePopup(popupDefaultPanel,_button1Callback);
			});

			ShowPopup(popupDefaultPanel);
		}

		public void ShowPopup(string _desc, string _button1Text, Action _button1Callback, string _button2Text , Action _button2Callback)
		{
			Debug.LogError("showing " + _desc);
			ResetPopup();
			
			btnDefaultOne.gameObject.SetActive(true);
			btnDefaultOne.GetComponentInChildren<Text>().text = _button1Text;
			btnDefaultOne.onClick.RemoveAllListeners();
			btnDefaultOne.onClick.AddListener(()=>
			{
				HidePopup(popupDefaultPanel,_button1Callback);
			});

			btnDefaultTwo.gameObject.SetActive(true);
			btnDefaultTwo.GetComponentInChildren<Text>().text = _button2Text;
			btnDefaultTwo.onClick.RemoveAllListeners();
			btnDefaultTwo.onClick.AddListener(()=>
			{
				HidePopup(popupDefaultPanel, _button2Callback);
			});

			ShowPopup(popupDefaultPanel);
		}

		public void HideDefaultPopup(Action _onComplete)
		{
			HidePopup(popupDefaultPanel, _onComplete);
		}
		#endregion

		#region Internals
		/// <summary>
		/// Scale is zeroed before activating so the 0.3 second ease-out-back tween grows the panel
		/// from nothing instead of popping in at full size.
		/// </summary>
		private void ShowPopup(RectTransform _panel)
		{
			_panel.localScale = Vector3.zero;
			_panel.gameObject.SetActive(true);
			dimBg.gameObject.SetActive(true);
			popupParent.gameObject.SetActive(true);
			LeanTween.scale(_panel.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
		}

		private void HidePopup(RectTransform _panel, Action _onComplete)
		{
			// The callback runs only after the 0.2 second shrink finishes and after ResetPopup, so
			// a callback that opens another popup is not hidden by this reset.
			LeanTween.scale(_panel.gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(()=>
			{
				_panel.gameObject.SetActive(false);
				ResetPopup();
				
				if(_onComplete != null)
				{
					_onComplete();
				}
			});
		}

		private void ResetPopup()
		{
			loadingPanel.gameObject.SetActive(false);
			dimBg.gameObject.SetActive(false);
			popupDefaultPanel.gameObject.SetActive(false);
			btnDefaultOne.gameObject.SetActive(false);
			btnDefaultTwo.gameObject.SetActive(false);
		}
		#endregion
	}
}
