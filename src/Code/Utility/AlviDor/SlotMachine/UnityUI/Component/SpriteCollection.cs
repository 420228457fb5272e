/*
 * Maps string keys to sprites set in the inspector and assigns them to an Image. When no Image is
 * assigned, it uses the one on the same GameObject.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    public class SpriteCollection : MonoBehaviour
    {
        [SerializeField]
        private Properties[] propertieses;
        [SerializeField]
        private Image imageComponent;

        private void Awake()
        {
            if (imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }
        }
        public Sprite GetSprite(string key)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                // The first matching key wins. An unknown key returns null, and ApplySprite then
                // clears the image's sprite.
                if (propertieses[i].key == key)
                {
                    return propertieses[i].sprite;
                }
            }
            return null;
        }
        public void ApplySprite(string key)
        {
            ApplySprite(GetSprite(key));
        }
        public void ApplySprite(Sprite sprite)
        {
            imageComponent.sprite = sprite;
        }

        [Serializable]
        public class Properties
        {
            public string key;
            public Sprite sprite;
        }
    }
}
