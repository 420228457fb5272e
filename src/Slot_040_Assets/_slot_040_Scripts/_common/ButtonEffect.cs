/*
 * Swaps a tk2d button's sprite by name as it is pressed: down shows normalName plus "_Over", up
 * restores normalName, and a click shows the "_Click" variant for 0.1 seconds before returning to
 * normal. normalName is rebuilt on each language change, so every state sprite follows the locale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class ButtonEffect : MonoBehaviour, ILanguageManager
    {
        public String normalName;
        String overPattern = "_Over";
        String clickPattern = "_Click";

        void Awake()
        {
            LanguageManager.Register(this);
            gameObject.GetComponent<tk2dUIItem>().OnUp += (NormalStateButton);
            gameObject.GetComponent<tk2dUIItem>().OnDown += (OverStateButton);
            gameObject.GetComponent<tk2dUIItem>().OnClick += (ClickStateButton);
        }

        void NormalStateButton()
        {
            gameObject.GetComponent<tk2dSprite>().SetSprite(normalName);
        }

        void OverStateButton()
        {
            String temp = normalName + overPattern;
            gameObject.GetComponent<tk2dSprite>().SetSprite(temp);
        }


        public void ChangeLanguage(LanguageData data)
        {
            // Suffixes are stripped in this order and "_CN" is then re-added for the CN locale,
            // e.g. "play_CN_Over" becomes "play_CN", then "play", then "play_CN"; any other locale
            // leaves "play".
            normalName = StripSuffix(gameObject.GetComponent<tk2dSprite>().CurrentSprite.name, overPattern);
            normalName = StripSuffix(normalName, clickPattern);
            normalName = StripSuffix(normalName, "_CN");
            switch(data.localeCode)
            {
                case(LocaleCode.CN):
                    normalName += "_CN";
                    break;
                default:
                    break;
            }
        }

        void ClickStateButton()
        {
            string spriteName = normalName + clickPattern;
            gameObject.GetComponent<tk2dSprite>().SetSprite(spriteName);
            // The normal sprite is restored by a coroutine after 0.1 s.
            StartCoroutine(delay(0.1f,()=>NormalStateButton()));
        }


        String StripSuffix(String name, String suffix)
        {
            return name.EndsWith(suffix) ? name.Substring(0, name.Length - suffix.Length) : name;
        }

        IEnumerator delay(float time,System.Action oncomplete){
            yield return new WaitForSeconds(time);
            oncomplete();
        }
    }
}
