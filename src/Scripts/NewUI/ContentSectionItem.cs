/*
 * Lets a UI item expose inspector-configured graphics under string keys, so callers can fill them
 * with sprites, text or textures without knowing the hierarchy. SetupProperties applies a batch of
 * values from a dictionary and SetProperties applies a single value; both go through
 * ApplyPropertiesValue, which picks the target component from each entry's PropertiesType.
 * ReportState forwards a key to the serialized event trigger handler.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using UnityEngine.UI;

namespace ValbeTia.Utils.UI
{
    public class ContentSectionItem : MonoBehaviour
    {
        [SerializeField]
        Properties[] properties;

        [SerializeField] GenericUnityEventTriggerHandler stateReporter = new GenericUnityEventTriggerHandler();

        /// <summary>
        /// Walks the configured entries rather than the dictionary, so dictionary keys with no
        /// entry are ignored and entries with no matching key keep their current content.
        /// </summary>
        public void SetupProperties(Dictionary<string, object> parameters)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if (parameters.ContainsKey(properties[i].key))
                {
                    ApplyPropertiesValue(properties[i], parameters[properties[i].key]);
                }
            }
        }

        /// <summary>
        /// Every entry with this key is updated, not just the first.
        /// </summary>
        public void SetProperties(string key, object value)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].key == key)
                {
                    ApplyPropertiesValue(properties[i], value);
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose key matches, or null when none does.
        /// </summary>
        public MaskableGraphic GetPropertiesComponent(string key)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].key == key)
                {
                    return properties[i].component;
                }
            }
            return null;
        }


        public void ReportState(string key)
        {
            if (stateReporter != null)
            {
                stateReporter.TriggerEvent(key);
            }
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public MaskableGraphic component;
            public PropertiesType propertiesType;
        }

        public enum PropertiesType
        {
            Text = 0,
            Image = 1,
            Button = 2,
            RawImage = 3,
        }

        /// <summary>
        /// The value is cast to the type the entry declares, so a Text entry needs a string and an
        /// Image entry a Sprite; any other type throws InvalidCastException. GetComponent searches
        /// the entry's GameObject, so the target component has to sit on the same object as the
        /// listed graphic.
        /// </summary>
        void ApplyPropertiesValue(Properties targetedProperties, object value)
        {
            switch (targetedProperties.propertiesType)
            {
                case PropertiesType.Image:
                    targetedProperties.component.GetComponent<Image>().sprite = (Sprite)value;
                    break;
                case PropertiesType.Text:
                    targetedProperties.component.GetComponent<Text>().text = (string)value;
                    break;
                case PropertiesType.RawImage:
                    targetedProperties.component.GetComponent<RawImage>().texture = (Texture)value;
                    break;
            }
        }
    }
}
