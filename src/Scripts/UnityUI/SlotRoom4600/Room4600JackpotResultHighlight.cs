/*
 * Shows highlight marks on one jackpot result board. Each OnHighLight spawns an Image under the
 * next HighlightHolder slot and scales it up from zero, and Reset removes the marks and starts
 * again from the first slot. The popup calls OnHighLight once per spin that lands on this board,
 * so the winning board gets three marks and any other board gets at most two.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
    public class Room4600JackpotResultHighlight : MonoBehaviour
    {
        public float ScaleSpeed = 5f;
        public Image[] HighlightHolder = new Image[3];
        /// <summary>
        /// This variable will reference gameobject that we spawn from <see cref="HighlightHolder"/> image components. Set to loclscale 0 and set parent and then add <see cref="Image"/> to the game object.
        /// </summary>
        List<GameObject> m_SpawnedImage = new List<GameObject>();
        /// <summary>
        /// Next HighlightHolder slot to fill; between resets, callers must not highlight more times
        /// than HighlightHolder has entries.
        /// </summary>
        int m_IndexToHighlight;
        
        public Sprite HighlightToDisplay;


        void Awake()
        {
           
        }

        public void OnHighLight()
        {
            GameObject highlight = new GameObject();
            highlight.transform.SetParent(HighlightHolder[m_IndexToHighlight].transform);
            highlight.transform.localScale = Vector3.zero;
            highlight.transform.localPosition = Vector3.zero;
           
            var imageComponents = (Image)highlight.AddComponent(typeof(Image));
            imageComponents.sprite = HighlightToDisplay;
            imageComponents.SetNativeSize();
            StartCoroutine(AnimatePopInGameObject(highlight));
            m_SpawnedImage.Add(highlight);
            m_IndexToHighlight++;
        }

        System.Collections.IEnumerator AnimatePopInGameObject(GameObject ReferenceGO)
        {
            while (ReferenceGO.transform.localScale.x < 1f)
            {
                // Adds ScaleSpeed per second of fixed time on each physics step; e.g. a speed of 5
                // with a 0.02 s step adds 0.1 per step and reaches 1 in about ten steps. The line
                // after the loop snaps any overshoot back to exactly one.
                ReferenceGO.transform.localScale += (Vector3.one * ScaleSpeed) * Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            ReferenceGO.transform.localScale = Vector3.one;
        }

        public void Reset()
        {
            foreach (var i in m_SpawnedImage)
                Destroy(i, 0.1f);

            m_IndexToHighlight = 0;
            m_SpawnedImage.Clear();
        }


    }
    
}
