/*
 * Keeps a list of Text or TextMeshPro labels in step with the current locale. On Start the
 * component registers with LocalizationManager, which calls OnLocaleUpdated right away and again
 * on later language changes. That call stores the locale index, font and size modifier, and
 * ChangeLocale then rewrites each entry between the pre and post events. Each entry holds its
 * key's string for every supported locale, indexed by locale id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BriveMex
{
	namespace Language
	{
		public class LocaleDependentUITextBehaviour : MonoBehaviour , ILocaleUpdated
		{
			/// <summary>
			/// The target, either a UnityEngine.UI.Text class text component or TMP_Text class TMP text component.
			/// </summary>
			[Serializable]
			public class LocaleDependentText
			{
				public Text targetTextComponent;
				public TMPro.TextMeshProUGUI targetTextMeshComponent;
				public string key = string.Empty;
				public string[] values;

				/// <summary>
				/// Taken from the Text component in AssignString and used as the base for scaling,
				/// so sizes don't compound across locale changes.
				/// </summary>
				public float defaultSize;

				public void AssignString()
				{
					if(targetTextComponent != null)
					{
						// Locales that lack the key get an empty string at their index.
						values = LocalizationManager.Instance.GetLocaleStrings(key);
						defaultSize = targetTextComponent.fontSize;
					}
					else if(targetTextMeshComponent != null)
					{
						values = LocalizationManager.Instance.GetLocaleStrings(key);
					}
				}

				public void AssignLocale(int _localeId)
				{
					if(targetTextComponent != null)
					{
						//--- Special case ---
						if(_localeId >= values.Length || string.IsNullOrEmpty(values[_localeId]))
						{
							// A missing or empty string for this locale triggers a fresh lookup,
							// which picks up data loaded after the first fetch; if it is still
							// empty, the label keeps its current text.
							AssignString();
						}
						//--- Special case ---
						string currentText = !string.IsNullOrEmpty(values[_localeId]) ? values[_localeId] : targetTextComponent.text;
						targetTextComponent.text = currentText;
					}
					else if(targetTextMeshComponent != null)
					{
						//--- Special case ---
						if(_localeId >= values.Length || string.IsNullOrEmpty(values[_localeId]))
						{
							AssignString();
						}
						//--- Special case ---
						string currentText = !string.IsNullOrEmpty(values[_localeId]) ? values[_localeId] : targetTextMeshComponent.text;
						targetTextMeshComponent.text = currentText;
					}
				}

				public void AssignFontAttr(Font _font , float _sizeMod)
				{
					// A null font leaves both font and size as they are.
					if(_font == null)
					{
						return;
					}
					if(targetTextComponent != null)
					{
						targetTextComponent.font = _font;
						// The result is truncated to int, e.g. 25 * 0.9 = 22.5 gives 22. Only Text
						// components get the font; TextMeshPro labels keep theirs.
						targetTextComponent.fontSize = (int)(defaultSize * _sizeMod);
					}
				}
			}

			[SerializeField] public List<LocaleDependentText> languageDependentText;
			[SerializeField] public UnityEvent onPreTextChangedEvent;
			[SerializeField] public UnityEvent onPostTextChangedEvent;

			private int localeCode;
			private Font currentFont;
			private float currentFontSizeMod = 1.0f;

			private void Start()
			{
				// Registering also calls OnLocaleUpdated at once, so labels are filled before any
				// language change happens.
				LocalizationManager.Instance.RegisterListener(this);
			}

			public void OnLocaleUpdated(LocaleDataAdapter _localeData)
			{
				localeCode = _localeData.GetLocaleId();
				currentFont = _localeData.GetSuitableFont().fontResource;
				currentFontSizeMod = _localeData.GetSuitableFont().fontSizeModifiers;
				this.ChangeLocale();
			}

			private void ChangeLocale()
			{
				if(onPreTextChangedEvent != null)
				{
					onPreTextChangedEvent.Invoke();
				}
				for (int i = 0; i < languageDependentText.Count; i++) 
				{
					// The text is set before the font, so every label has both by the time the
					// post event fires.
					languageDependentText[i].AssignLocale(localeCode);
					languageDependentText[i].AssignFontAttr(currentFont,currentFontSizeMod);
				}
				if(onPostTextChangedEvent != null)
				{
					onPostTextChangedEvent.Invoke();
				}
			}
		}
	}
}
