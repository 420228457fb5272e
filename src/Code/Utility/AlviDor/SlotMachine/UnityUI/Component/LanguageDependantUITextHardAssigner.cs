namespace ValbeTia.SlotMachine.UnityUI
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    using BriveMex.Language;

    /// <summary>
    /// The text of a UI Text in each language, written in the scene rather than read from the language tables;
    /// a language with no text of its own gets the Text's current one.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LanguageDependantUITextHardAssigner : MonoBehaviour
    {
        [Serializable]
        public class Properties
        {
            public LocaleType locale;
            [TextArea]
            public string text;
        }

        [SerializeField]
        private Properties[] propertieses = new Properties[0];

        public string GetText(LocaleType locale)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].locale == locale)
                {
                    return propertieses[i].text;
                }
            }

            return GetComponent<Text>().text;
        }
    }
}
