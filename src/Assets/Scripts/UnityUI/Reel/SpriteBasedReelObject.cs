/*
 * Lays out a reel of sprite symbols inside a fixed area centered on the reel's local origin.
 * Symbol height, start and end positions come from reelAreaSize and maxSymbolDisplay. Whether a
 * symbol is in view is decided by comparing its local Y extent with that area. That test drives
 * the in-frame list, the foreground check and the choice of the index to respawn a symbol.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class SpriteBasedReelObject : ReelObject
    {
        [SerializeField]
        private Vector2 reelAreaSize;

        protected override void ExecuteCaptureReelSizingProperties(int symbolIdGenerateCount)
        {
            // Example: area height 600 and maxSymbolDisplay 3 give symbolHeight 200 and yStartPos
            // -300. With symbolIdGenerateCount 10, yTopEndPos is 300 + 7 * 200 = 1700.
            symbolHeight = reelAreaSize.y / maxSymbolDisplay;
            yStartPos = -reelAreaSize.y / 2;
            
            yTopEndPos = -yStartPos + (symbolIdGenerateCount-maxSymbolDisplay) * symbolHeight;
            symbolSize = new Vector2(reelAreaSize.x, symbolHeight);
        }
        
        protected override List<ReelObjectSymbol> ExecuteGetInFrameSymbols()
        {
            List<ReelObjectSymbol> inFrameSymbols = new List<ReelObjectSymbol>();
            for (int i = 0; i < symbols.Count; i++)
            {
                if (IsTransformInFrame(symbols[i].GetComponent<Transform>()))
                {
                    inFrameSymbols.Add(symbols[i]);
                }
            }
            return inFrameSymbols;
        }

        protected override int ExecuteGetTopClosestSpawnableSymbolIndex
            (List<int> restrictReplaceLocationIndexes)
        {
            // Picks the first symbol in list order that is out of frame; if all are in frame,
            // index 0 is kept.
            int closestIndex = 0;
            for (int i = 0; i < symbols.Count; i++)
            {
                if (!IsTransformInFrame(symbols[i].GetComponent<Transform>()))
                {
                    closestIndex = i;
                    break;
                }
            }

            if (restrictReplaceLocationIndexes != null)
            {
                bool repeated;
                // Steps the index past restricted indexes, rescanning after each bump. Example:
                // start 2 with restrictions {3, 2} goes 2 → 3 → 4.
                do
                {
                    repeated = false;
                    for (int i = 0; i < restrictReplaceLocationIndexes.Count; i++)
                    {
                        if (restrictReplaceLocationIndexes[i] == closestIndex)
                        {
                            closestIndex++;
                            repeated = true;
                            break;
                        }
                    }
                } while (repeated);
            }

            return closestIndex;
        }

        protected override void OnSymbolGenerated(ReelObjectSymbol symbolObject)
        {
            if (symbolObject.GetComponent<RectTransform>() != null)
            {
                // Generated symbols lose any RectTransform, since this reel positions them by
                // localPosition.
                Destroy(symbolObject.GetComponent<RectTransform>());
            }
        }
        
        protected override bool ExecuteCheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol targetSymbol)
        {
            return IsTransformInFrame(targetSymbol.transform);
        }

        /// <summary>
        /// A symbol counts as in frame if any part of it overlaps the area, touching edges
        /// included. Example: area height 600 and symbolHeight 200 accept y = 400, because 400 -
        /// 100 &lt;= 300, but reject y = 401.
        /// </summary>
        private bool IsTransformInFrame(Transform targetTransform)
        {
            
            float screenHalfHeight = reelAreaSize.y / 2;
            
            float transformYPos = targetTransform.localPosition.y;
            float symbolHalfHeight = symbolHeight / 2;

            if (transformYPos + symbolHalfHeight >= -screenHalfHeight
                && transformYPos - symbolHalfHeight <= screenHalfHeight)
            {
                return true;
            }

            return false;
        }
    }
}
