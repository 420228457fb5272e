using SimpleJSON;
using UnityEngine;

namespace ValbeTia.Utils
{
    /// <summary>
	/// Language controller.
	/// Purpose: To toggle language specific objects and to fill text fields with the related language data
	/// taken by key from <see cref="LanguageManager"/>.
	///
	/// Why? This class extends the ChangeLanguage method of <see cref="LanguageManager"/>
	/// to cater the old way requirements that uses text to change its visual effect between english and chinese.
    ///
    /// How to Read this class?
    /// Simply once you've attach this class to the prefab root object, add the object text/label into the array field.
    /// Add the key to it.
    /// Some reference keys: errorM801InternetIsNotAvailable,titleFeatures,textCopyright,titleVersionCode
	/// </summary>
	public class LanguageController : MonoBehaviour,ILanguageManager {

		[System.Serializable]
		public class TextFieldObject{
            /// <summary>
            /// Lobby languages key.
            /// </summary>
            public string key;

            /// <summary>
            /// To be replace with text value
            /// </summary>
            public GameObject targetObject;
		}

        /// <summary>
        /// On active when the locale code is english
        /// </summary>
        public GameObject[] englishObject;

        /// <summary>
        /// On active when the locale code is chinese
        /// </summary>
        public GameObject[] chineseObject;


        public TextFieldObject[] textFieldObject;


		void Awake () {
            // Registered in Awake, so it is already in place before any Start in the scene calls
            // ApplyChanges.
            LanguageManager.Register(this);
		}

		public void ChangeLanguage (LanguageData data)
        {


			// English objects are active only for EN, and Chinese objects only for CN. Any other
			// locale deactivates both sets. Null entries are skipped.
			if(englishObject != null)
            {
				foreach(GameObject toBeActive in englishObject)
                {
					if(toBeActive != null) toBeActive.SetActive( data.localeCode == LocaleCode.EN );
				}
			}

			if(chineseObject != null )
            {
				foreach(GameObject toBeActive in chineseObject)
                {
					if(toBeActive != null) toBeActive.SetActive( data.localeCode == LocaleCode.CN );
				}
			}

            // Text values are looked up by key in the data for data.localeCode, not read from the
            // fields of data.
            JSONNode json = LanguageManager.GetData(data.localeCode);

            if (textFieldObject != null)
            {
                foreach (TextFieldObject o in textFieldObject)
                {
                    // A missing or empty key, or a missing target, leaves that text field
                    // unchanged.
                    if (!string.IsNullOrEmpty((string)json[o.key]) && o.targetObject != null)
                    {
                        string localizedText = (string)json[o.key];

                        TextRenderer targetComponent = new TextRenderer(o.targetObject);

                        // Turns the literal two-character sequence backslash-n from the language
                        // data into a real line break.
                        targetComponent.text = localizedText.Replace("\\n", "\n");
                    }
                }
            }


		}
	}
}
