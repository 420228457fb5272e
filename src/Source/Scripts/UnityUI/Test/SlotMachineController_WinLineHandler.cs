/*
 * Converts the server's win-line and scatter-win formats into WinPresentController property sets
 * and keeps them as the pending win for the current result. ProcessWinLineNetworkRequest builds
 * one WinShowPropertiesSet per line set and one WinScatterShowPropertiesSet per scatter set, each
 * tagged with its reel set index, and stores both arrays together in pendingShowLineProperties.
 * PresentWinLines hands those arrays to lineController, while the query methods count lines, test
 * for any win and total the coin wins from the same stored data. When nothing is pending,
 * PresentWinLines invokes the line-present completed callback instead of presenting.
 */
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler;
using ValbeTia.SlotMachine.UnityUI.Line;
using WinShowPropertiesSet = ValbeTia.SlotMachine.UnityUI.Line.WinPresentController.WinShowPropertiesSet;
namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController
    {
        public partial class WinLineHandler : FlowExecutor
        {
            [UnityEngine.SerializeField]
            private string wonSymbolAnimationHighlightKey = "HighLight";

            /// <summary>
            /// Both arrays must be non-null because their Length is read; empty arrays produce
            /// empty sets, which IsPendingWinLineWin then reports as no win. Every call replaces
            /// whatever was pending before.
            /// </summary>
            public void ProcessWinLineNetworkRequest(
                RequestHandler.RequestExecutor.WinLineSetformat[] networkWinLineSetFormat,
                RequestHandler.RequestExecutor.WinScatterSetFormat[] networkWinScatterSetFormat
            )
            {
                WinPresentController.WinShowPropertiesSet[] lineSetProperties =
                    new WinPresentController.WinShowPropertiesSet[networkWinLineSetFormat.Length];
                // The outer loop runs once per line set and the inner loop copies each line in
                // place, so properties[w] always corresponds to winLineFormat[w].
                for (int q = 0; q < networkWinLineSetFormat.Length; q++)
                {
                    WinPresentController.WinShowPropertiesSet.Properties[] lineSetPropertiesProperties =
                        new WinPresentController.WinShowPropertiesSet.Properties[networkWinLineSetFormat[q]
                            .winLineFormat.Length];
                    for (int w = 0; w < networkWinLineSetFormat[q].winLineFormat.Length; w++)
                    {
                        var winPropertiesRequest = networkWinLineSetFormat[q].winLineFormat[w];
                        lineSetPropertiesProperties[w] =
                            new WinPresentController.WinShowPropertiesSet.Properties(winPropertiesRequest.lineIndex,
                                winPropertiesRequest.direction,
                                winPropertiesRequest.symbolId, winPropertiesRequest.coinsWin,
                                winPropertiesRequest.symbolCount, winPropertiesRequest.specificPoses);
                    }

                    // The set keeps its reelSetIndex, the key that GetLinePresentPropertiesSet
                    // later searches on.
                    lineSetProperties[q] = new WinPresentController.WinShowPropertiesSet(
                        networkWinLineSetFormat[q].reelSetIndex, lineSetPropertiesProperties);
                }

                WinPresentController.WinScatterShowPropertiesSet[] scatterSetProperties =
                    new WinPresentController.WinScatterShowPropertiesSet[networkWinScatterSetFormat.Length];
                for (int q = 0; q < networkWinScatterSetFormat.Length; q++)
                {
                    WinPresentController.WinScatterShowPropertiesSet.Properties[] scatterProperties =
                        new WinPresentController.WinScatterShowPropertiesSet.Properties[
                            networkWinScatterSetFormat[q].winScatterFormat.Length];
                    for (int w = 0; w < networkWinScatterSetFormat[q].winScatterFormat.Length; w++)
                    {
                        var winPropertiesRequest = networkWinScatterSetFormat[q].winScatterFormat[w];
                        // The constructor argument order here is symbolIds, symbolCount, coinsWin,
                        // direction, which differs from the line constructor above.
                        scatterProperties[w] =
                            new WinPresentController.WinScatterShowPropertiesSet.Properties(
                                winPropertiesRequest.symbolIds, winPropertiesRequest.symbolCount,
                                winPropertiesRequest.coinsWin, winPropertiesRequest.direction);
                    }

                    scatterSetProperties[q] = new WinPresentController.WinScatterShowPropertiesSet(
                        networkWinScatterSetFormat[q].reelSetIndex, scatterProperties);
                }


                // Lines and scatters are stored together, so the query methods below always read
                // both from the same result.
                pendingShowLineProperties = new PendingShowLineProperties(lineSetProperties, scatterSetProperties);
            }

            public void PresentWinLines(LinePresentVariant variant)
            {
                if (pendingShowLineProperties != null)
                {
                    // The variant is passed through unchanged to decide how lineController
                    // presents the stored sets.
                    lineController.PresentWin(pendingShowLineProperties.linePresentPropertiesSet,
                        pendingShowLineProperties.scatterPresentPropertiesSet, variant);
                }
                else
                {
                    // With nothing pending, completion is reported straight away; nothing happens
                    // if no callback is set.
                    onLinePresentCompletedCallback?.Invoke();
                }
            }

            public bool HaveShowLineProperties()
            {
                return pendingShowLineProperties != null;
            }

            /// <summary>
            /// Pairs the line sets and scatter sets of one result.
            /// </summary>
            public class PendingShowLineProperties
            {
                public WinPresentController.WinShowPropertiesSet[] linePresentPropertiesSet;
                public WinPresentController.WinScatterShowPropertiesSet[] scatterPresentPropertiesSet;
                public PendingShowLineProperties(WinPresentController.WinShowPropertiesSet[] linePresentPropertiesSet, WinPresentController.WinScatterShowPropertiesSet[] scatterPresentPropertiesSet)
                {
                    this.linePresentPropertiesSet = linePresentPropertiesSet;
                    this.scatterPresentPropertiesSet = scatterPresentPropertiesSet;
                }

                /// <summary>
                /// Returns the first set whose reelSetIndex matches, or null when none matches or
                /// there are no line sets.
                /// </summary>
                public WinShowPropertiesSet GetLinePresentPropertiesSet(int reelSetIndex)
                {
                    if (linePresentPropertiesSet == null)
                        return null;
                    for (int q = 0; q < linePresentPropertiesSet.Length; q++)
                    {
                        if (linePresentPropertiesSet[q].reelSetIndex == reelSetIndex)
                            return linePresentPropertiesSet[q];
                    }

                    return null;
                }
            }

            /// <summary>
            /// Returns the largest line count of any single reel set rather than the sum: sets
            /// holding 3 and 5 lines give 5. Scatter sets are not counted, and nothing pending
            /// gives 0.
            /// </summary>
            public int ShowLinePropertiesCount()
            {
                if (pendingShowLineProperties == null)
                    return 0;
                int currentLength = 0;
                for (int q = 0; q < pendingShowLineProperties.linePresentPropertiesSet.Length; q++)
                {
                    if (pendingShowLineProperties.linePresentPropertiesSet[q].properties.Length > currentLength)
                        currentLength = pendingShowLineProperties.linePresentPropertiesSet[q].properties.Length;
                }

                return currentLength;
            }

            /// <summary>
            /// True as soon as at least one line set or scatter set exists, even if those sets hold
            /// zero entries; false when nothing is pending.
            /// </summary>
            public bool IsPendingWinLineWin()
            {
                if (pendingShowLineProperties != null)
                    if (pendingShowLineProperties.linePresentPropertiesSet.Length > 0 || pendingShowLineProperties.scatterPresentPropertiesSet.Length > 0)
                        return true;
                return false;
            }

            public void StopPresentWinLines()
            {
                lineController.StopPresentWin();
            }

            /// <summary>
            /// Adds coinWin over every line and every scatter entry in all reel sets: lines worth
            /// 100 and 50 plus a scatter worth 200 give 350. Nothing pending gives 0.
            /// </summary>
            public long GetPendingWinLineTotalWinAmount()
            {
                long totalAmount = 0;
                if (pendingShowLineProperties != null)
                {
                    for (int q = 0; q < pendingShowLineProperties.linePresentPropertiesSet.Length; q++)
                    {
                        for (int w = 0; w < pendingShowLineProperties.linePresentPropertiesSet[q].properties.Length; w++)
                        {
                            totalAmount += pendingShowLineProperties.linePresentPropertiesSet[q].properties[w].coinWin;
                        }
                    }
                    
                    
                    for (int q = 0; q < pendingShowLineProperties.scatterPresentPropertiesSet.Length; q++)
                    {
                        for (int w = 0; w < pendingShowLineProperties.scatterPresentPropertiesSet[q].properties.Length; w++)
                        {
                            totalAmount += pendingShowLineProperties.scatterPresentPropertiesSet[q].properties[w].coinWin;
                        }
                    }
                }

                return totalAmount;
            }

            /// <summary>
            /// Looks up the line through lineController rather than through the pending data.
            /// </summary>
            public WinShowPropertiesSet.Properties GetWinLineShowProperties(int reelSetIndex, LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProperties)
            {
                return lineController.GetWinShowProperties(reelSetIndex, lineProperties);
            }

            /// <summary>
            /// Raises Spin_WinLine_LineShown first, then forwards the same line and symbol
            /// properties, with the variant, to the callback when one is set.
            /// </summary>
            private void OnPresentExecutorPresentedLineAppeared(LinePresentVariant variant, WinShowPropertiesSet.Properties[] lineProps, WinPresentController.WinSymbolProperties[][] symbolProps)
            {
                TriggerEvent(SlotMachineEvent.Spin_WinLine_LineShown, lineProps, symbolProps);
                onLinePresentExecutorPresentedLineAppearedCallback?.Invoke(variant, lineProps, symbolProps);
            }
        }
    }
}
