/*
 * At Awake, builds the language dropdown's entries from the configured supported languages,
 * replacing the serialized list. When a value is pushed in, it translates a language id into a
 * dropdown position. Each known locale code in Configuration maps to a fixed id, kept in
 * configuration order, and that id indexes the localized "locale_string" array to get the entry's
 * label.
 */
using System.Collections.Generic;
using UnityEngine;
using Shell.Data;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public class LanguageStringDropDownNode : StringDropDownNode
    {
        /// <summary>
        /// Language ids in dropdown order: position i holds the id of option i. Stays null when
        /// Awake returns early.
        /// </summary>
        List<int> supportedLanguagInt;

        protected override void Awake()
        {
            base.Awake();

            string[] strings = BriveMex.Language.LocalizationManager.Instance.GetLocaleStrings("locale_string");

            // Without localized names, the serialized stringReferences are kept and this list
            // stays null, so UpdateNodeValue falls back to the base behaviour.
            if (strings == null || strings.Length == 0)
            {
                return;
            }

            stringReferences = new List<StringReference>();

            string[] currentSupportLanguage = Configuration.Instance.CurrentSupportedLanguage;
            supportedLanguagInt = new List<int>();

            for (int i = 0; i < currentSupportLanguage.Length; i++)
            {
                // Unrecognized codes are skipped, so they get no dropdown entry.
                switch (currentSupportLanguage[i])
                {
                    case "en-us":
                        supportedLanguagInt.Add(0);
                        break;
                    case "zh-cn":
                        supportedLanguagInt.Add(1);
                        break;
                    case "vi-vn":
                        supportedLanguagInt.Add(2);
                        break;
                    case "th-th":
                        supportedLanguagInt.Add(3);
                        break;
                    case "my-mm":
                        supportedLanguagInt.Add(4);
                        break;
                    case "km-kh":
                        supportedLanguagInt.Add(5);
                        break;
                    default:
                        break;
                }
            }

            for (int i = 0; i < supportedLanguagInt.Count; i++)
            {
                StringReference reference = new StringReference();
                reference.id = supportedLanguagInt[i];

                // An id beyond the end of the array, or a null entry, gets an empty label instead
                // of throwing.
                if (reference.id < strings.Length && strings[reference.id] != null)
                {
                     reference.stringKey = strings[reference.id];
                }

                else
                {
                    reference.stringKey = "";
                }

                stringReferences.Add(reference);
            }
        }

        protected override void UpdateNodeValue(object parameter)
        {
            if (supportedLanguagInt == null || supportedLanguagInt.Count == 0)
            {
                base.UpdateNodeValue(parameter);
                return;
            }

            // The parameter is a language id and is turned into that id's position. For example,
            // codes {"en-us","th-th"} give ids [0,3], so 3 maps to index 1. An id not in the list
            // maps to 0, and if an id appears twice the last position wins.
            int value = (int)parameter;
            int indexValue = 0;

            for (int i = 0; i < supportedLanguagInt.Count; i++)
            {
                if (supportedLanguagInt[i] == value)
                {
                    indexValue = i;
                }
            }

            base.UpdateNodeValue(indexValue);
        }
    }
}
