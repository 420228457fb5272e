/*
 * Swaps sprites on scene objects when the language changes: Awake registers the component with
 * LanguageManager, which then calls ChangeLanguage, and each entry gets its English or Chinese
 * sprite.
 */
using UnityEngine;
using System;
using ValbeTia.Utils;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Component
{
    public class LoadingChangeLanguage : MonoBehaviour, ILanguageManager
    {

        /// <summary>
        /// One localisable object: the chosen sprite goes onto target's Image, or onto its
        /// SpriteRenderer if it has no Image, and neither is touched if both are missing.
        /// </summary>
        [Serializable]
        public class LanguageObject
        {
            public GameObject target;
            [Space(5)]
            public Sprite englishSprite;
            public Sprite chineseSprite;
        }
        public LanguageObject[] languageObject;

        private void Awake()
        {
            LanguageManager.Register(this);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (LanguageObject s in languageObject)
            {
                Sprite sp = null;
                // Any locale other than EN or CN leaves sp null, so the target's sprite is
                // cleared.
                switch (data.localeCode)
                {
                    case LocaleCode.EN:
                        sp = s.englishSprite;
                        break;
                    case LocaleCode.CN:
                        sp = s.chineseSprite;
                        break;
                }

                Image im = s.target.GetComponent<Image>();
                if (im != null)
                {
                    im.sprite = sp;
                }
                else
                {
                    SpriteRenderer rend = s.target.GetComponent<SpriteRenderer>();
                    if (rend != null)
                    {
                        rend.sprite = sp;
                    }
                }
            }
        }

    }
}
