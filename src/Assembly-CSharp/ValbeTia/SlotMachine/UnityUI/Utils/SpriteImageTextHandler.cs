/*
 * Renders a string as a row of sprites, one generated child object with a SpriteRenderer per
 * character, placed under the holder transform. Each character is mapped to a sprite through the
 * inspector-filled lookup table. SetText first schedules the removal of every existing child of
 * the holder and then creates new ones, and those new children take the stored mask interaction,
 * sorting order, color and name. SetSortingOrder and SetColor change the renderers already present
 * and also store the value, so objects generated later get it too.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SpriteImageTextHandler : MonoBehaviour
    {
        /// <summary>
        /// One lookup entry pairing a character with its sprite; if two entries share a character,
        /// only the earlier one is ever used, because GetImage returns the first match.
        /// </summary>
        [System.Serializable]
        public class ReferenceProperties
        {
            public char textIdentifier;
            public Sprite sprite;
        }

        [SerializeField] private ReferenceProperties[] referencePropertieses = default;
        [SerializeField] private Transform holder = default;
        [SerializeField] private SpriteMaskInteraction maskInteraction = default;
        [SerializeField] private int sortingOrder = default;
        /// <summary>
        /// Every generated object is given this same name, so the children cannot be told apart by
        /// name.
        /// </summary>
        [SerializeField] private string specificName = default;
        [SerializeField] private Color color = default;

        /// <summary>
        /// The number is converted with ToString, so 1205 becomes "1205" and yields four sprites
        /// looked up for '1', '2', '0' and '5'; a negative value also looks up '-'.
        /// </summary>
        public void SetText(int number)
        {
            this.SetText(number.ToString());
        }

        public void SetText(string textString)
        {
            // Destroy only takes effect at the end of the frame, so the old children still exist
            // and still count in childCount until then; SetColor or SetSortingOrder called in the
            // same frame also reach them.
            ClearGeneratedObjects();

            var spritesToGenerate = new List<Sprite>();

            // Exactly one entry is added per character, including characters with no mapping,
            // which add a null sprite and still produce an object.
            for (int i = 0; i < textString.Length; i++)
                spritesToGenerate.Add(this.GetImage(textString[i]));

            GenerateSprites(spritesToGenerate);
        }

        /// <summary>
        /// Every SpriteRenderer child of the holder is changed, whether or not this component
        /// generated it; children without a renderer are skipped.
        /// </summary>
        public void SetSortingOrder(int value)
        {
            for (int i = 0; i < holder.transform.childCount; i++)
            {
                var r = holder.GetChild(i).GetComponent<SpriteRenderer>();
                if (r != null)
                    r.sortingOrder = value;
            }

            this.sortingOrder = value;
        }

        public void SetColor(Color targetColor)
        {
            for (int i = 0; i < holder.transform.childCount; i++)
            {
                var r = holder.GetChild(i).GetComponent<SpriteRenderer>();
                if (r != null)
                    r.color = targetColor;
            }

            this.color = targetColor;
        }

        void GenerateSprites(List<Sprite> spritesToGenerate)
        {
            for (int i = 0; i < spritesToGenerate.Count; i++)
                GenerateSprite(spritesToGenerate[i]);
        }

        /// <summary>
        /// Each object is parented to the holder at its local origin with unit scale, so all
        /// generated sprites start at the same spot.
        /// </summary>
        GameObject GenerateSprite(Sprite targetSprite)
        {
            var generatedObject = new GameObject();
            generatedObject.transform.SetParent(holder);
            generatedObject.transform.localScale = Vector3.one;
            generatedObject.transform.localPosition = Vector3.zero;

            var renderer = generatedObject.AddComponent<SpriteRenderer>();

            renderer.sprite = targetSprite;
            renderer.maskInteraction = maskInteraction;
            renderer.sortingOrder = sortingOrder;
            renderer.color = color;
            generatedObject.name = specificName;

            return generatedObject;
        }

        void ClearGeneratedObjects()
        {
            for (int i = 0; i < holder.childCount; i++)
                Destroy(holder.GetChild(i).gameObject);
        }

        /// <summary>
        /// Linear search over the table that returns the first entry whose character matches, or
        /// null when there is none.
        /// </summary>
        Sprite GetImage(char identifier)
        {
            for (int i = 0; i < this.referencePropertieses.Length; i++)
                if (this.referencePropertieses[i].textIdentifier == identifier)
                    return this.referencePropertieses[i].sprite;

            return null;
        }
    }
}
