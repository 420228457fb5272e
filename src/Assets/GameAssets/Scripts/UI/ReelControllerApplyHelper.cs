/*
 * Parses a text command of type/value pairs and uses it to replace one foreground symbol on one
 * reel of the referenced ReelController. ReplaceSymbol splits the string on the type separator,
 * then splits each part on the value separator, collecting reel, position and symbol indices
 * before making one replacement call. With the default separators, "Reel:2/Pos:1/Id:5" gives reel
 * 2, position 1, symbol 5.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ReelControllerApplyHelper : MonoBehaviour
    {
        #region REFERENCE OBJECTS!

        [SerializeField]
        private ReelController reelControllerRef;

        #endregion

        #region PROPERTIES!

        [SerializeField]
        private char formatTypeSeperator = '/';

        [SerializeField]
        private char formatValueSeperator = ':';

        #endregion

        #region FUNCTIONS!

        public void ReplaceSymbol(string formatString)
        {
            string[] formatTypeSeperated = formatString.Split(formatTypeSeperator);

            int targetReelIndex = 0;
            int targetPosIndex = 0;
            int targetSymbolIndex = 0;

            // Keys absent from the string leave their index at 0, and a key repeated later
            // overwrites the earlier value.
            for (int i = 0; i < formatTypeSeperated.Length; i++)
            {
                string[] formatValueSeperated = formatTypeSeperated[i].Split(formatValueSeperator);

                // A part without the value separator yields a one-element array, so reading index
                // 1 for a known key throws.
                switch (formatValueSeperated[0])
                {
                    case "Reel":
                        {
                            // int.Parse throws on text that is not a whole number.
                            targetReelIndex = int.Parse(formatValueSeperated[1]);
                            break;
                        }

                    case "Pos":
                        {
                            targetPosIndex = int.Parse(formatValueSeperated[1]);
                            break;
                        }

                    case "Id":
                        {
                            targetSymbolIndex = int.Parse(formatValueSeperated[1]);
                            break;
                        }

                    // Unrecognised keys are skipped without error.
                    default:
                        {
                            continue;
                        }
                }
            }

            reelControllerRef.GetReelObjects()[targetReelIndex].ReplaceForegroundSymbol(targetSymbolIndex, targetPosIndex, new Vector2());
        }


        #endregion
    }
}
