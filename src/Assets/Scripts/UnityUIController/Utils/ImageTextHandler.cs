/*
 * Builds a row of sprite images from a string, one child Image under holder per character. SetText
 * clears the old children, maps each character to a sprite through the lookup table, then spawns
 * an Image for each sprite found. The number overload draws the integer's decimal text the same
 * way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ImageTextHandler : MonoBehaviour
    {
        [SerializeField]
        private ReferenceProperties[] referencePropertieses;

        [SerializeField]
        private Transform holder;

        public void SetText(int number)
        {
            SetText(number.ToString());
        }

        public void SetText(string textString)
        {
            // Destroy is deferred to the end of the frame, so the children stay in place while the
            // loop counts them and every old child is removed.
            ClearGeneratedObjects();

            List<Sprite> spritesToGenerate = new List<Sprite>();
            for (int a = 0; a < textString.Length; a++)
            {
                spritesToGenerate.Add(GetImage(textString[a]));
            }

            GenerateSprites(spritesToGenerate);
        }

        void GenerateSprites(List<Sprite> spritesToGenerate)
        {
            for (int a = 0; a < spritesToGenerate .Count; a++)
            {
                GenerateSprite(spritesToGenerate[a]);
            }
        }

        GameObject GenerateSprite(Sprite targetSprite)
        {
            // Characters with no table entry map to null and are skipped here. For example, "1a2"
            // with only digits mapped shows two images.
            if(targetSprite == null) { return null; }
            GameObject newObj = new GameObject();
            newObj.transform.SetParent(holder);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;

            newObj.AddComponent<Image>().sprite = targetSprite;
            // Each image is sized to its sprite's pixel rect, so glyphs of different widths keep
            // their own widths.
            newObj.GetComponent<Image>().rectTransform.sizeDelta = targetSprite.rect.size;

            return newObj;
        }

        void ClearGeneratedObjects()
        {
            for (int a = 0; a < holder.childCount; a++)
            {
                Destroy(holder.GetChild(a).gameObject);
            }
        }

        Sprite GetImage(char identifier)
        {
            for (int a = 0; a < referencePropertieses.Length; a++)
            {
                if(referencePropertieses[a].textIdentifier == identifier)
                {
                    return referencePropertieses[a].sprite;
                }
            }

            return null;
        }

        [System.Serializable]
        public class ReferenceProperties
        {
            public char textIdentifier;
            public Sprite sprite;
        }
    }
}
