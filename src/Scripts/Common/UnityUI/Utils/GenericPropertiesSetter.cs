/*
 * Maps string keys to UI objects and writes values into them by type: text into a Text, sprites
 * into an Image, textures into a RawImage, and strings into an ImageTextHandler. Callers apply a
 * whole dictionary with SetupProperties or a single key with SetProperties. Both route through
 * ApplyPropertiesValue, which picks the component and the cast from the entry's PropertiesType.
 * GetPropertiesObject looks up the object behind a key.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// プロパティセッター
    /// </summary>
    public class GenericPropertiesSetter : MonoBehaviour
    {
        /// <summary>
        /// 全プロパティ
        /// </summary>
        public Properties[] AllProperties
        {
            // Returns the serialized array itself, so changes made through it affect this
            // component.
            get
            {
                return this.properties;
            }
        }

        /// <summary>
        /// プロパティセッター
        /// </summary>
        [SerializeField] private Properties[] properties;

        /// <summary>
        /// プロパティをセットアップ
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        public void SetupProperties(Dictionary<string, object> parameters)
        {
            // Entries whose key is missing from the dictionary are left unchanged, and dictionary
            // keys with no matching entry are ignored.
            for (int i = 0; i < properties.Length; i++)
            {
                if (parameters.ContainsKey(this.properties[i].key))
                {
                    ApplyPropertiesValue(this.properties[i], parameters[this.properties[i].key]);
                }
            }
        }

        /// <summary>
        /// プロパティ設定
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void SetProperties(string key, object value)
        {
            // Every entry with the key is updated, not just the first, so one value can feed
            // several objects.
            for (int i = 0; i < properties.Length; i++)
            {
                if (this.properties[i].key == key)
                {
                    this.ApplyPropertiesValue(this.properties[i], value);
                }
            }
        }

        /// <summary>
        /// 対象オブジェクト取得
        /// </summary>
        /// <returns>The properties object.</returns>
        /// <param name="key">Key.</param>
        public GameObject GetPropertiesObject(string key)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                // Unlike SetProperties, this returns only the first matching entry's object, or
                // null when the key is unknown.
                if (this.properties[i].key == key)
                {
                    return this.properties[i].gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// プロパティに値を適用
        /// </summary>
        /// <param name="targetedProperties">Targeted properties.</param>
        private void ApplyPropertiesValue(Properties targetedProperties, object value)
        {
            // The value must match the entry's type: a string for Text and ImageNumber, a Sprite
            // for Image, a Texture for RawImage. A value of another type makes the cast throw.
            // Button and GameObject entries fall to default and receive nothing here, though
            // GetPropertiesObject can still return their objects.
            switch (targetedProperties.propertiesType)
            {
                case PropertiesType.Text:
                    targetedProperties.gameObject.GetComponent<Text>().text = (string)value;
                    break;

                case PropertiesType.Image:
                    targetedProperties.gameObject.GetComponent<Image>().sprite = (Sprite)value;
                    break;

                case PropertiesType.RawImage:
                    targetedProperties.gameObject.GetComponent<RawImage>().texture = (Texture)value;
                    break;

                case PropertiesType.ImageNumber:
                    {
                        ImageTextHandler tTargetedImageTextHandler = targetedProperties.gameObject.GetComponent<ImageTextHandler>();

                        tTargetedImageTextHandler.SetText((string)value);
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// プロパティタイプ
        /// </summary>
        public enum PropertiesType
        {
            Text,
            Image,
            Button,
            RawImage,
            ImageNumber,
            GameObject,
        }

        /// <summary>
        /// プロパティクラス
        /// </summary>
        [Serializable]
        public class Properties
        {
            /// <summary>
            /// キー
            /// </summary>
            public string key;

            /// <summary>
            /// 対象オブジェクト
            /// </summary>
            public GameObject gameObject;

            /// <summary>
            /// プロパティタイプ
            /// </summary>
            public PropertiesType propertiesType;
        }
    }
}
