/*
 * Supplies ReelObject's sizing and visibility rules for reels built from UI RectTransforms, where
 * symbols sit at local y positions in a container centred on zero. Sizing splits the container
 * height evenly among the displayed symbols. Every visibility query reduces to one vertical
 * overlap test against the container. That test reads symbolHeight, so
 * ExecuteCaptureReelSizingProperties must run before any of the queries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
	public class UIBasedReelObject : ReelObject {
        protected override void ExecuteCaptureReelSizingProperties(int symbolIdGenerateCount) {
            var rt = container.GetComponent<RectTransform>();
            // Example: a 600-high container with maxSymbolDisplay 3 gives symbolHeight 200 and
            // yStartPos -300. With 5 generated symbols, yTopEndPos is 300 + 2 * 200 = 700.
            symbolHeight = rt.rect.height / maxSymbolDisplay;
            yStartPos = -rt.rect.height / 2f;
            yTopEndPos = (-yStartPos) + ((symbolIdGenerateCount - maxSymbolDisplay) * symbolHeight);
            symbolSize = new Vector2(rt.rect.width, symbolHeight);
        }

        protected override List<ReelObjectSymbol> ExecuteGetInFrameSymbols() {
            var symbols = new List<ReelObjectSymbol>();
            var holderRect = container.GetComponent<RectTransform>();
            for (int i = 0; i < this.symbols.Count; i++) {
                if (IsRectTransformInFrame(this.symbols[i].GetComponent<RectTransform>(), holderRect)) {
                    symbols.Add(this.symbols[i]);
                }
            }
            return symbols;
        }

        /// <summary>
        /// Starts from the first list index whose symbol is outside the frame, or 0 if every symbol
        /// is in frame, then steps past restricted indexes. With restricted {2, 3} and a start of 2
        /// it returns 4, because each increment rescans the whole restricted list.
        /// </summary>
        protected override int ExecuteGetTopClosestSpawnableSymbolIndex(List<int> restrictReplaceLocationIndexes) {
            int symbolIndex = 0;
            for (int i = 0; i < symbols.Count; i++) {
                if (!IsRectTransformInFrame(symbols[i].GetComponent<RectTransform>(), container.GetComponent<RectTransform>())) {
                    symbolIndex = i;
                    break;
                }
            }
            // set to non restrict Y location index
            if (restrictReplaceLocationIndexes != null) {
                while (true) {
                    bool valid = true;
                    for (int i = 0; i < restrictReplaceLocationIndexes.Count; i++) {
                        if (restrictReplaceLocationIndexes[i] == symbolIndex) {
                            symbolIndex++;
                            valid = false;
                            break;
                        }
                    }
                    if (valid) { break; }
                }
            }
            return symbolIndex;
        }

        protected override bool ExecuteCheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol targetSymbol) {
            return IsRectTransformInFrame(targetSymbol.GetComponent<RectTransform>()
                , container.GetComponent<RectTransform>());
        }

        /// <summary>
        /// A symbol counts as in frame when any part of it overlaps the holder, edge contact
        /// included. With a holder half-height of 300 and a symbol half-height of 100, y -400 is in
        /// frame and y -401 is out.
        /// </summary>
        private bool IsRectTransformInFrame(RectTransform targetRect, RectTransform holderRect) {
            float holderHeight = holderRect.rect.height / 2f;
            float symbolRectPos = targetRect.localPosition.y;
            float symbolHeightHalf = symbolHeight / 2f;
            if (symbolRectPos + symbolHeightHalf >= -holderHeight
                && symbolRectPos - symbolHeightHalf <= holderHeight) {
                return true;
            }
            return false;
        }
    }
}
