/*
 * A clickable pick cell that forwards its button click to whatever handler the manager assigns. On
 * Present, it spawns a dissolve effect showing its face-down sprite, disables its button, and
 * shows the sprite for the winning type. The sprite follows the locale: English and Chinese each
 * have an array, and any other locale falls back to English. Locale registration is tried in Awake
 * and again in Start, and it holds once the localization handler exists.
 */
using UnityEngine;
using UnityEngine.UI;

using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(Image))]
	public class HoneyGoldJackpotGameCell : MonoBehaviour, BriveMex.Language.ILocaleUpdated
	{
		#region COMPONENT
		[SerializeField]
		private Button m_CellButton;
		[SerializeField]
		private Image m_Image;
		[SerializeField]
		private GameObject m_DissolvingPrefab;
		
		#endregion
		#region PROPERTY & LANGUAGE SPRITE
		/// <summary>
		/// Indexed by winning type, so each type passed to Present must be a valid index into both
		/// arrays.
		/// </summary>
		public Sprite[] WinningTypeSprites = new Sprite[4];
		public Sprite[] ChineseWinningTypeSprites = new Sprite[4];

		[SerializeField]
		private Sprite m_DefaultSprite;
		public System.Action<HoneyGoldJackpotGameCell> OnClickedButtonEvent;
		/// <summary>
		/// Set only after a successful registration, so a handler that is missing in Awake is
		/// retried in Start without registering twice.
		/// </summary>
		private bool blocaleSetuped = false;
		[SerializeField]
		LocaleType m_CurrentLanguage = LocaleType.EN;
		/// <summary>
		/// -1 means nothing has been revealed yet, and in that state ChangeSprite leaves the image
		/// alone.
		/// </summary>
		int m_CurrentWiningType = -1;

		#endregion

		private void Awake()
		{
			SetupLocaleListener();

			if (m_CellButton == null)
			{
				m_CellButton = GetComponent<Button>();
			}

			if (m_Image == null)
			{
				m_Image = GetComponent<Image>();
			}

			// Captured before any reveal, so ResetCell can restore it and the dissolve effect can
			// show it.
			m_DefaultSprite = m_Image.sprite;
			
			m_CellButton.onClick.AddListener(ClickedButton);
		}
		
		public void Start()
		{
			// Needs the manager's Awake to have set Instance before this runs.
			HoneyGoldJackpotCellManager.Instance.RegisterCells(this);

			SetupLocaleListener();
		}

		private void ClickedButton()
		{
			if (OnClickedButtonEvent != null)
			{
				OnClickedButtonEvent(this);
			}
		}

		void SetupLocaleListener()
		{
			if(blocaleSetuped)
			{
				return;
			}

			if(Integrate.AdaptiveGameManager.mLocalizationManagerHandler != null)
			{
				Integrate.AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);

				//Define Language
				ChangeLanguage(Integrate.AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);

				blocaleSetuped = true;
			}
			else
			{
				// This fallback leaves blocaleSetuped false, so Start tries the handler again.
				ChangeLanguage(LocaleType.EN);
			}
		}

		#region CONTROL
		public void Present(int WiningType)
		{
			// The dissolve copy shows the face-down sprite on its first child's Image and is
			// destroyed after 1.6 seconds, while the cell underneath already shows its result.
			GameObject spawnedDissolver = Instantiate(m_DissolvingPrefab, transform);
			spawnedDissolver.transform.localScale = Vector3.one;
			spawnedDissolver.transform.localPosition = Vector3.zero;
			spawnedDissolver.transform.GetChild(0).GetComponent<Image>().sprite = m_DefaultSprite;
			Destroy(spawnedDissolver, 1.6f);

			// Disabled so a revealed cell cannot be picked again until ResetCell.
			m_CellButton.interactable = false;
			
			m_CurrentWiningType = WiningType;
			ChangeSprite();
		}
		
		public void ResetCell()
		{
			m_CurrentWiningType = -1;
			m_CellButton.interactable = true;
			m_Image.sprite = m_DefaultSprite;
		}

		#endregion
		#region LANGUAGE
		public void OnLocaleUpdated(LocaleDataAdapter _localeData)
		{
			ChangeLanguage(_localeData.GetLocaleType());
		}

        private void ChangeLanguage(LocaleType locale)
		{
			if(locale == LocaleType.EN || locale == LocaleType.CN)
			{
				m_CurrentLanguage = locale;
			}
			else
			{
				m_CurrentLanguage = LocaleType.EN;
			}
			
			// Reapplying the sprite lets a language change update a cell that has already been
			// revealed.
			ChangeSprite();
		}

		#endregion
		#region UTILS
		private void ChangeSprite()
		{
			if (m_CurrentWiningType == -1)
			{
				return;
			}

			if (m_CurrentLanguage == LocaleType.EN)
			{
				m_Image.sprite = WinningTypeSprites[m_CurrentWiningType];
				return;
			}

			if (m_CurrentLanguage == LocaleType.CN)
			{
				m_Image.sprite = ChineseWinningTypeSprites[m_CurrentWiningType];
				return;
			}
		}

		#endregion
	}
}
