/*
 * Highlights winning pay lines by dimming the others: each winLine entry has an "Image_Bg" child
 * whose Image components get their alpha changed. ActivateWinLinePattern first restores every line
 * to full alpha through DeactiveWinIndicator, then sets alpha 0.2 on each line whose index is not
 * listed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
    public class PaytableLineIndicator : MonoBehaviour
    {
        /// <summary>
        /// Indexed by pay line index; each object needs a direct child named "Image_Bg", or Find
        /// returns null and the call throws.
        /// </summary>
        public GameObject[] winLine;

        private Image[] lineImages;

        public void ActivateWinLinePattern(int[] lineIndexes)
        {
            DeactiveWinIndicator();
            var winLineIndexes = lineIndexes;
            var toInactiveIndexes = new System.Collections.Generic.List<int>();
            for (var i = 0; i < winLine.Length; i++)
            {
                var isWinLine = false;
                for (var j = 0; j < winLineIndexes.Length; j++)
                {
                    // An empty lineIndexes dims every line.
                    if (i == winLineIndexes[j])
                    {
                        isWinLine = true;
                        break;
                    }
                }
                if (!isWinLine)
                {
                    toInactiveIndexes.Add(i);
                }                                
            }

            for (var i = 0; i < toInactiveIndexes.Count; i++)
            {
                lineImages = winLine[toInactiveIndexes[i]].transform.Find("Image_Bg").GetComponentsInChildren<Image>();
                foreach (var theImg in lineImages)
                {
                    theImg.color = new Color(theImg.color.r, theImg.color.g, theImg.color.b, 0.2f);
                }
            }
        }

        public void DeactiveWinIndicator()
        {
            for (var i = 0; i < winLine.Length; i++)
            {
                lineImages = winLine[i].transform.Find("Image_Bg").GetComponentsInChildren<Image>();
                foreach (var theImg in lineImages)
                {
                    theImg.color = new Color(theImg.color.r, theImg.color.g, theImg.color.b, 1.0f);
                }
            }
        }
    }
}
