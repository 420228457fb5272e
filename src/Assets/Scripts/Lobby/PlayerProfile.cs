/*
 * Drives the lobby's player profile pop-up, which shows the player's id, coin balance and currency
 * balance. Two EditableInputFieldHandler instances let the player edit a display name and a
 * personal message. Setup works on a cloned PlayerData and redraws the UI, and each handler's edit
 * callback changes that copy and sends an update request. A get-profile connector fills the copy
 * from the server reply and clears the handlers' loading state, while the update connector's reply
 * is only logged. Balance changes pushed by the lobby top panel rewrite both balance texts, using
 * the login coin rate to get the currency value.
 */
using System;
using System.Collections;
using DrataVik.StarterPack;
using DrataVik.StarterPack.Net;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
	public class PlayerProfile : PopUpMonoBehaviour, ILanguageManager, IRequester
	{
		[Header("Player Profile")]
		public Text textPlayerId;
		public Text textCoinBalance;
		public Text textCurrencyBalance;

		[SerializeField]
		private Text labelPlayerId;

		[SerializeField]
		private PlayerData playerData;

		[SerializeField]
		private EditableInputFieldHandler nameHandler;
		[SerializeField]
		private EditableInputFieldHandler personalMessageHandler;

		/// <summary>
		/// Looked up in Start and may be missing, so ToggleView checks it before playing the click
		/// sound.
		/// </summary>
		private NewLobbyAudioManager audioManager;

		private LobbyManager lobbyManager;
		private PlayerProfileGetConnector getProfileConnector;

		private PlayerProfileUpdateConnector updateProfileConnector;

		private AGameHelper gameHelper;

		/// <summary>
		/// Starts at 0, so the first get-profile request goes through only once the realtime clock
		/// has reached getProfileMinInterval.
		/// </summary>
		private float lastGetProfileRequestSentTime;
		private float getProfileMinInterval = 10.0f;

		private void Awake()
		{
			// Subscribes to balance pushes in Awake, so balance updates can arrive before Setup
			// has filled playerData.
			FindObjectOfType<LobbyTopPanelManager>().RegisterBalanceUpdatedCallback(OnPlayerBalanceUpdated);
			lobbyManager = FindObjectOfType<LobbyManager>();

			getProfileConnector = new PlayerProfileGetConnector();
			getProfileConnector.SetRequester(this);

			updateProfileConnector = new PlayerProfileUpdateConnector();
			updateProfileConnector.SetRequester(this);

			// Passes this component as the coroutine host, because the handler is a plain
			// serializable class and cannot start coroutines itself.
			nameHandler.Init(OnDisplayNameUpdated, this);
			personalMessageHandler.Init(OnMessageUpdated, this);
		}
		

		protected override void Start()
		{
			base.Start();
			audioManager = FindObjectOfType<NewLobbyAudioManager>();
			LanguageManager.Register(this);
			gameHelper = AGameHelper.FindGameHelper();
		}

		protected override void ToggleView()
		{
			base.ToggleView();
			if(audioManager) audioManager.PlaySfx(audioManager.generalClick);
		}

		protected override void OnVisible(bool isVisible)
		{
			
		}

		public void Setup(PlayerData receivedData)
		{
			// Works on the clone returned by Clone rather than on receivedData; later edits and
			// balance pushes change only this copy.
			playerData = (PlayerData)receivedData.Clone();

			playerData.displayName = playerData.Username;
			// The name limit becomes the current name's length, so a username of "player7" allows
			// at most 7 characters when edited.
			playerData.displayNameLimit = playerData.displayName.Length;
			
			UpdateUI();
		}

		private void UpdateUI()
		{
			textPlayerId.text = playerData.PlayerId;
			textCoinBalance.text = playerData.CoinBalance.ToString();
			// The format always shows two decimals and groups thousands, so 1234.5 becomes
			// "1,234.50" with the culture's separators and 0 becomes "0.00".
			textCurrencyBalance.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString ("###,###,###,##0.00");
				
			nameHandler.SetupData(new EditableInputFieldHandler.SetupProperties
				(playerData.displayName, playerData.isDisplayNameEditable, playerData.displayNameLimit));
				
			personalMessageHandler.SetupData(new EditableInputFieldHandler.SetupProperties
				(playerData.personalMessage, playerData.isPersonalMessageEditable, playerData.personalMessageLimit));
		}

		#region Request profile
		private void RequestGetProfile()
		{
			float timeNow = Time.realtimeSinceStartup;
			float elapsedTime = timeNow - lastGetProfileRequestSentTime;

			// Throttles get-profile calls: with a 10 second interval, calls at 12 and 18 seconds
			// send once at 12, and a call at 22.5 sends again.
			if (elapsedTime >= getProfileMinInterval)
			{
				lastGetProfileRequestSentTime = timeNow;
				GetProfile();
			}
		}
		#endregion
		
		private void OnDisplayNameUpdated(string newName)
		{
			// onEndEdit fires even when the text is unchanged, so an update is sent only when the
			// name really differs.
			if (playerData.displayName != newName)
			{
				playerData.displayName = newName;
				UpdateProfile();
			}
		}
		
		private void OnMessageUpdated(string newMessage)
		{
			if (playerData.personalMessage != newMessage)
			{
				playerData.personalMessage = newMessage;
				UpdateProfile();
			}				
		}

		private void OnPlayerBalanceUpdated(double balance)
		{
			double coinBalanceInCurrency = 0;

			textCoinBalance.text = balance.ToString();

			// The coin balance is converted with the login coin rate as a percentage, so 2500
			// coins at a rate of 4 gives 2500 * 4 / 100 = 100.
			coinBalanceInCurrency = balance * Integrate.AdaptiveGameManager.Instance.loginData.coinRate / 100;
			playerData.CurrencyBalance = coinBalanceInCurrency;
			playerData.CoinBalance = balance;

			textCurrencyBalance.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString ("###,###,###,##0.00");
		}

		
		protected void GetProfile()
		{
			// Both fields show their loading state until a get-profile success clears it.
			nameHandler.SetLoading(true);
			personalMessageHandler.SetLoading(true);
			
			PlayerProfileGetConnector.Request request = new PlayerProfileGetConnector.Request();
			request.token = gameHelper.lobbyToken;
			request.opId = gameHelper.operatorId;
			request.clientType = ((int)Shell.Data.Configuration.Instance.ClientPlatform).ToString();
			getProfileConnector.SetParam(request);
			StartCoroutine(getProfileConnector.Connect());
		}
		
		private void UpdateProfile()
		{
			PlayerProfileUpdateConnector.Request request = new PlayerProfileUpdateConnector.Request();
			request.token = gameHelper.lobbyToken;
			request.opId = gameHelper.operatorId;
			request.clientType = ((int)Shell.Data.Configuration.Instance.ClientPlatform).ToString();
			request.displayName = playerData.displayName;
			request.personalMsg = playerData.personalMessage;
			// A null personal message is sent as an empty string.
			if (request.personalMsg == null)
			{
				request.personalMsg = "";
			}
			updateProfileConnector.SetParam(request);
			StartCoroutine(updateProfileConnector.Connect());
		}

		#region language interface
		public void ChangeLanguage(LanguageData data)
		{
			labelPlayerId.text = data.titlePlayerId;
		}

		#endregion
		
		#region Request handling

		public void OnRequestSuccess(string response, string connectorId)
		{
			if (connectorId == getProfileConnector.Id)
			{
				// Resolve gets the raw reply and the local playerData, and the UI is then redrawn
				// from playerData.
				getProfileConnector.Resolve(response, playerData);

				nameHandler.SetLoading(false);
				personalMessageHandler.SetLoading(false);

				UpdateUI();
			}
			else if (connectorId == updateProfileConnector.Id)
			{
				Debug.Log("this is the udpate profile id");
			}
		}

		public void OnRequestFailed(int code, string message, string connectorId)
		{
			// Failures from both connectors are only logged.
			Debug.LogWarning("Player Profile failing with connectorId: " + connectorId);
		}

		#endregion

		#region Serializable classes

		[System.Serializable]
		public class EditableInputFieldHandler
		{
			[SerializeField]
			private DisableAffectableComponentProperties[] disableAffectableComponents;

			[SerializeField]
			private InputField contentTextInputField;
			[SerializeField]
			private Button editButton;
			[SerializeField]
			private string defaultTextString = "";

			[SerializeField]
			private bool showLoadingWhenDisabled;
			[SerializeField]
			private GameObject loadingObject;

			/// <summary>
			/// Filled in Init, index for index with disableAffectableComponents, so EnableFields
			/// can restore each graphic's starting color; Init must run before any SetupData call.
			/// </summary>
			private Color[] disableAffectabaleComponentsDefaultColor;

			private bool editable;

			private Action<string> onUpdatedContentCallback;

			MonoBehaviour mbAuthority;

			public void Init(Action<string> onUpdatedContentCallback, MonoBehaviour mbAuthority)
			{
				this.mbAuthority = mbAuthority;
				this.onUpdatedContentCallback = onUpdatedContentCallback;

				editButton.onClick.AddListener(EditButtonClicked);
				contentTextInputField.onEndEdit.AddListener(FinishEdited);

				if (loadingObject != null)
				{
					loadingObject.SetActive(false);
				}

				if (disableAffectableComponents != null)
				{
					disableAffectabaleComponentsDefaultColor = new Color[disableAffectableComponents.Length];

					for (int i = 0; i < disableAffectableComponents.Length; i++)
					{
						disableAffectabaleComponentsDefaultColor[i] = disableAffectableComponents[i].component.color;
					}
				}
			}

			public void SetupData(SetupProperties data)
			{
				// Non-empty text shows the text, applies the length limit and restores the colors;
				// empty or null text shows defaultTextString, switches to the disabled colors and
				// leaves the limit unchanged.
				if (!string.IsNullOrEmpty(data.textString))
				{
					contentTextInputField.text = data.textString;
					contentTextInputField.textComponent.text = data.textString;
					contentTextInputField.characterLimit = data.maxLength;
					EnableFields();
				}
				else
				{
					contentTextInputField.text = defaultTextString;
					contentTextInputField.textComponent.text = defaultTextString;
					DisableFields();
				}
				// The field stays non-interactive after every setup and becomes editable only
				// through the edit button.
				contentTextInputField.enabled = false;
				SetEditable(data.editable);
			}

			public void SetLoading(bool loading)
			{
				// Only rows that have both the flag and a loading object react; for them the
				// loading object and the edit button swap visibility.
				if (showLoadingWhenDisabled && loadingObject != null)
				{
					loadingObject.SetActive(loading);
					editButton.gameObject.SetActive(!loading);
				}
			}

			private void DisableFields()
			{
				if (disableAffectableComponents != null)
				{
					for (int i = 0; i < disableAffectableComponents.Length; i++)
					{
						disableAffectableComponents[i].component.color = disableAffectableComponents[i].onDisabledColor;
					}
				}
			}

			private void EnableFields()
			{
				if (disableAffectableComponents != null)
				{
					for (int i = 0; i < disableAffectableComponents.Length; i++)
					{
						disableAffectableComponents[i].component.color = disableAffectabaleComponentsDefaultColor[i];
					}
				}
			}

			private void SetEditable(bool isEditable)
			{
				editButton.gameObject.SetActive(isEditable);
				editable = isEditable;
			}
			
			private void EditButtonClicked()
			{
				// Enables the field and gives it focus so typing can begin at once.
				if (!contentTextInputField.enabled)
				{
					contentTextInputField.enabled = true;
					contentTextInputField.Select();
				}
			}
			
			private void FinishEdited(string value)
			{
				// The callback gets every end-edit value; the profile's handlers decide whether it
				// changed.
				this.onUpdatedContentCallback.Invoke(value);

				// The field is turned off at the end of the frame rather than inside the onEndEdit
				// handler, and the coroutine runs on the host MonoBehaviour.
				mbAuthority.StartCoroutine(ExecuteFinishEditChecking());
			}

			private IEnumerator ExecuteFinishEditChecking()
			{
				yield return new WaitForEndOfFrame();
				contentTextInputField.enabled = false;
			}

			/// <summary>
			/// Pairs a graphic with the color it takes when the row has no content.
			/// </summary>
			public class DisableAffectableComponentProperties
			{
				public MaskableGraphic component;
				public Color onDisabledColor;
			}

			/// <summary>
			/// Carries the text, the editable flag and the character limit from the profile into
			/// SetupData.
			/// </summary>
			public class SetupProperties
			{
				public string textString;
				public bool editable;
				public int maxLength;

				public SetupProperties(string text, bool editable, int maxLength)
				{
					this.textString = text;
					this.editable = editable;
					this.maxLength = maxLength;
				}
			}
		}
		#endregion
	}


}
