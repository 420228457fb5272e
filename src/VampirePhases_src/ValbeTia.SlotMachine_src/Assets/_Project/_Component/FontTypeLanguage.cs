/*
 * Swaps the font on a set of text objects when the language changes: Awake registers the instance
 * with LanguageManager, and each ChangeLanguage call forwards its LanguageData to ChangeFontType,
 * which applies the English or Chinese font of each configured entry.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    public class FontTypeLanguage : ILanguageManager
    {
        /// <summary>
        /// One entry per text object to restyle; when the array is null, a language change does
        /// nothing.
        /// </summary>
        public FontObject[] fontObject;

        void Awake()
        {
            LanguageManager.Register(this);
        }

        #region ILanguageManager implementation
        public void ChangeLanguage(LanguageData data)
        {
            ChangeFontType(data);
        }
        #endregion

        void ChangeFontType(LanguageData data)
        {
            if (fontObject != null)
            {
                foreach (FontObject font in fontObject)
                {
                    // An entry missing either font is skipped, so no object is switched for only
                    // one language.
                    if (font.fontCN != null && font.fontEN != null && fontObject != null)
                    {
                        // Only EN and CN are handled; any other locale code leaves every font as
                        // it is.
                        switch (data.localeCode)
                        {
                            case LocaleCode.EN:
                                // EasyFontTextMesh takes precedence; the UI Text font is set only
                                // when that component is absent, and an object with neither is
                                // left untouched.
                                if (font.targetFontObject.GetComponent<EasyFontTextMesh>() != null)
                                    font.targetFontObject.GetComponent<EasyFontTextMesh>().FontType = font.fontEN;
                                else if (font.targetFontObject.GetComponent<Text>() != null)
                                    font.targetFontObject.GetComponent<Text>().font = font.fontEN;
                                break;
                            case LocaleCode.CN:
                                if (font.targetFontObject.GetComponent<EasyFontTextMesh>() != null)
                                    font.targetFontObject.GetComponent<EasyFontTextMesh>().FontType = font.fontCN;
                                else if (font.targetFontObject.GetComponent<Text>() != null)
                                    font.targetFontObject.GetComponent<Text>().font = font.fontCN;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marked serializable so the entries are stored as serialized data within the fontObject
        /// field.
        /// </summary>
        [System.Serializable]
        public class FontObject
        {
            public GameObject targetFontObject;
            public Font fontCN;
            public Font fontEN;
        }
    }
}
