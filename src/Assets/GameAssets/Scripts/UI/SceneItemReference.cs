using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    // PURPOSE!
    // to get reference of object doesn't have a tie, we are using a key for pairs, anyway this is not really good solution for accessing, 
    // but i didn't have much time to implement it properly assembly wise!
    public class SceneItemReference : MonoBehaviour
    {
        #region KEY PAIRED PROPERTIES WITH VARIOUS OBJECT TYPES!
        [SerializeField]
        private ImageReferenceProperties[] imageReferenceProperties;

        [SerializeField]
        private LanguageImageReferenceProperties[] langaugeReferenceProperties;

        [SerializeField]
        private SymbolObjectReferenceProperties[] symbolObjectReferencesProperties;
        #endregion

        #region SCENE PROPERTIES THAT IMPORTANT FOR APPLYING BALANCE TO VISUAL, THIS IS JUST FOR DIRECTLY ASSIGN THEM!

        public GameProperties gamePropertiesObjectReference;

        public PaytablePaylineGeneratorAgent payTableLineGeneratorAgent;
        #endregion


        #region PUBLIC API, DIRECTLY TRANSFORM RESULT TO TARGET AS DICTIONARY

        // unfortunately, we are not able assign directly, since Im am not sure, about atm because of using sprite type or some kind of struct type

        public Dictionary<string, Image[]> GetReferenceDictionary()
        {
            Dictionary<string, Image[]> result = new Dictionary<string, Image[]>();

            for (int i = 0; i < imageReferenceProperties.Length; i++)
            {
                result.Add(imageReferenceProperties[i].key, imageReferenceProperties[i].imageComponents);
            }

            return result;
        }

        #endregion

        #region PUBLIC API FOR GET AND FIND WITH MATCH KEYS!

        public Image[] GetImageReference(string key)
        {
            for (int i = 0; i < imageReferenceProperties.Length; i++)
            {
                if (imageReferenceProperties[i].key == key)
                {
                    return imageReferenceProperties[i].imageComponents;
                }
            }

            return null;
        }

        public LanguageDependentSpriteChanger[] GetImageLanguageReference(string key)
        {
            for (int i = 0; i < langaugeReferenceProperties.Length; i++)
            {
                if (langaugeReferenceProperties[i].key == key)
                {
                    return langaugeReferenceProperties[i].components;
                }
            }

            return null;
        }

        public ReelObjectSymbol GetSymbolObjectReference(string key)
        {
            for (int i = 0; i < symbolObjectReferencesProperties.Length; i++)
            {
                if (symbolObjectReferencesProperties[i].key == key)
                {
                    return symbolObjectReferencesProperties[i].symbolObject;
                }
            }

            return null;
        }

        #endregion



        #region PROPERTIES EXPLANATION=>

        #region CLASSES WITH TO GIVE KEY PAIRS WITH OBJECT TYPES!

        // so we could get ref by using keys!, for getting all related in a specific type!
        [Serializable]
        public class ImageReferenceProperties
        {
            public string key;

            public Image[] imageComponents;
        }
        [Serializable]
        public class LanguageImageReferenceProperties
        {
            public string key;

            public LanguageDependentSpriteChanger[] components;
        }
        [Serializable]
        public class SymbolObjectReferenceProperties
        {
            public string key;

            public ReelObjectSymbol symbolObject;
        }
        #endregion
        #endregion
    }
}
