/*
 * Hosts a web game page in a UniWebView on mobile, built on the shared flow in BaseHtmlController.
 * LoadPage sets up the view, loads the URL and hooks the callbacks. Every finished page gets the
 * player's display name injected. A 200 status also shows the view and, after a delay, turns off
 * the main camera through OnLoadComplete. Messages on the "button" path apply language and volume
 * settings and then go back to lobby or login, and each of those turns the camera back on first;
 * any other status hides the view and shows the error.
 */
using Integrate;
using Shell;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	public class MobileHtmlController : BaseHtmlController
	{
		#region serialize fields
		[Header("Browser game object reference")]
		[SerializeField] private GameObject mobileWebview = null;

		[Header("Button container")]
		[SerializeField] private Button	btnBackLobby = null;	
		#endregion		

		#region Private members
		private bool 		isOpened = false;
		[SerializeField] private float offSetValueForMobileWebView;
		private Camera		camera;
		#endregion

		#region unity methods
		protected override void Start()
		{
			base.Start();
			// Cached so later steps can switch the scene camera off while the page is showing and
			// back on when leaving it.
			camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent("Camera") as Camera;
			mobileWebview.gameObject.SetActive(true);
			// Called with false at start, so the back-button bar is hidden and the offset is 0.
			DisplayOffsetNavigationBarForMobile(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnBackLobby.onClick.AddListener(BackLobby);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnBackLobby.onClick.RemoveListener(BackLobby);
		}
		#endregion		

		protected override void LoadPage(string targetURL = null)
		{																			
			var _wv = mobileWebview.GetComponent<UniWebView>();		

			if(_wv != null)
			{
				// Backslashes are escaped first so the escapes added for quotes and line breaks
				// are not doubled; this keeps the name inside a single-quoted JavaScript string,
				// e.g. O'Neil becomes O\'Neil and the script is window.displayName = 'O\'Neil';.
				var _playerName = (AdaptiveGameManager.Instance.loginData.playerName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
				var _desireString = "window.displayName = '" + _playerName + "';";
				// Never stops the system from adding its own content insets to the page.
				_wv.SetContentInsetAdjustmentBehavior(UniWebViewContentInsetAdjustmentBehavior.Never);
				_wv.Load(targetURL);
				_wv.SetHorizontalScrollBarEnabled(false);
				_wv.SetVerticalScrollBarEnabled(false);
				_wv.SetOpenLinksInExternalBrowser(true);
				// Runs on every finished page, whatever its status, and ignores the script's
				// result.
				_wv.OnPageFinished += (view, status, url) => view.EvaluateJavaScript(_desireString, payload => {});
				_wv.OnMessageReceived += OnWebViewReceivedMessage;
				_wv.OnPageFinished += OnWebViewLoadCompleted;
				_wv.OnOrientationChanged += OnOrientationChanged;
				_wv.OnKeyCodeReceived += OnWebViewKeyCodeReceived;
				_wv.OnShouldClose += OnWebViewShouldClose;
			}						
		}

		protected override void OnLoadComplete()
		{
			if(camera.isActiveAndEnabled)
			{
				camera.enabled = false;
			}
			base.OnLoadComplete();			
		}

		protected override void BackLobby()
		{
			if(!camera.isActiveAndEnabled)
			{
				camera.enabled = true;
			}	
			base.BackLobby();					
		}

		protected override void BackLogin()
		{
			if(!camera.isActiveAndEnabled)
			{
				camera.enabled = true;
			}
			base.BackLogin();
		}

		protected override void ChangeLanguage(string _code)
		{
			base.ChangeLanguage(_code);
		}

		#region Webview callbacks
		private void OnWebViewReceivedMessage(UniWebView _webView, UniWebViewMessage _message)
		{
			if(string.Equals(_message.Path, "button"))
			{
				if(_message.Args["action"] == "backlobby")
				{
					if(_message.Args.ContainsKey("language"))
					{
						this.ChangeLanguage(_message.Args["language"]);
					}
					if(_message.Args.ContainsKey("bgm"))
					{
						// Parsed with the invariant culture so "0.5" reads the same whatever the
						// device locale is.
						var _bgm = float.Parse(_message.Args["bgm"], CultureInfo.InvariantCulture);
						this.SetBGMVolume(_bgm);
					}
					if(_message.Args.ContainsKey("sfx"))
					{
						var _sfx = float.Parse(_message.Args["sfx"], CultureInfo.InvariantCulture);
						this.SetSFXVolume(_sfx);
					}
					// Settings are applied before leaving, so the lobby opens with the language
					// and volumes chosen in the page.
					this.BackLobby();		
				}
				if(_message.Args["action"] == "backlogin")
				{
					if(_message.Args.ContainsKey("language"))
					{
						this.ChangeLanguage(_message.Args["language"]);
					}
					if(_message.Args.ContainsKey("bgm"))
					{
						var _bgm = float.Parse(_message.Args["bgm"], CultureInfo.InvariantCulture);
						this.SetBGMVolume(_bgm);
					}
					if(_message.Args.ContainsKey("sfx"))
					{
						var _sfx = float.Parse(_message.Args["sfx"], CultureInfo.InvariantCulture);
						this.SetSFXVolume(_sfx);
					}
					this.BackLogin();		
				}
			}
		}

		private void OnOrientationChanged(UniWebView webView, ScreenOrientation orientation){
			// Resets the frame to the full screen at the origin whenever the screen turns.
			webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
			webView.UpdateFrame();
		}

		private void OnWebViewLoadCompleted(UniWebView _webView ,int _status, string _message)
		{
			if(_status == 200)
			{
				if(AdaptiveGameManager.Instance.CurrentRunningGameData!= null && AdaptiveGameManager.Instance.CurrentRunningGameData.isVertical)
				{
					AdaptiveGameManager.SwitchToPortrait = true;
				}
				// The frame starts one screen height down, at (0, Screen.height).
				_webView.Frame = new Rect(0, Screen.height, Screen.width ,Screen.height);
				_webView.UpdateFrame();	
				_webView.Show(false , UniWebViewTransitionEdge.None, 0.4f, null);
				// The camera is turned off only 1.5 seconds after the view is shown.
				LeanTween.delayedCall(1.5f, () =>{this.OnLoadComplete();});
			}
			else
			{
				// bad http status.
				_webView.Hide(false , UniWebViewTransitionEdge.None, 0.4f, null);
				this.ShowError(_message);
			}			
		}

		private void OnWebViewKeyCodeReceived (UniWebView _webView, int _keycode)
		{
		}
		#endregion

		private void DisplayOffsetNavigationBarForMobile(bool _isEnabled)
		{
			// The offset is 30 when the bar is shown and 0 when it is hidden.
			offSetValueForMobileWebView = _isEnabled ? 30 : 0;
			btnBackLobby.transform.parent.gameObject.SetActive(_isEnabled);
		}

		private bool OnWebViewShouldClose(UniWebView _webview)
		{
			// Returning true lets the view close; the camera is turned back on before going back
			// to the previous scene.
			_webview.SetImmersiveModeEnabled(true);
			if(!camera.isActiveAndEnabled)
			{
				camera.enabled = true;
			}
			_webview = null;
			BackToPreviousScene();
			return true;
		}
	}
}
