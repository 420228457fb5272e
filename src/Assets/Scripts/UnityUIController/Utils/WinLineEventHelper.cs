/*
 * Turns win-line data passed as an object array into line-index events, sending both the full
 * index array and the first index. targetLinePropertiesType chooses whether the parameters carry
 * win-show properties or a single int, and targetPropertiesIndex picks which parameter to read.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class WinLineEventHelper : MonoBehaviour
    {
        public enum TargetLinePropertiesType
        {
            WinPresentShowProperties,
            IntIndex,
        }

        [SerializeField]
        private TargetLinePropertiesType targetLinePropertiesType;

        [SerializeField]
        private int targetPropertiesIndex = -1;

        [SerializeField]
        private IntArrayEvent onWinLineShowWithLineIndex;
        [SerializeField]
        private IntEvent onWinLineShowWithSingleLineIndex;

        public void Execute(object[] parameters)
        {
            if (targetLinePropertiesType == TargetLinePropertiesType.WinPresentShowProperties)
            {
                WinPresentController.WinShowPropertiesSet.Properties[] props = null;
                // A negative index treats the whole parameters array as the properties array. The
                // cast through object succeeds only when the array passed in is itself a
                // Properties array, through array covariance, and throws InvalidCastException
                // otherwise.
                if (targetPropertiesIndex < 0)
                {
                    props = (WinPresentController.WinShowPropertiesSet.Properties[])(object)parameters;
                }
                else
                {
                    props = (WinPresentController.WinShowPropertiesSet.Properties[])(parameters[targetPropertiesIndex]);
                }

                if (props != null) { HandleLineIndexEvent(props); }
            }
            else if(targetLinePropertiesType == TargetLinePropertiesType.IntIndex)
            {
                // Here targetPropertiesIndex must point at a boxed int; the default of -1 throws
                // IndexOutOfRangeException.
                HandleLineIndexEvent((int)parameters[targetPropertiesIndex]);
            }
        }

        void HandleLineIndexEvent(WinPresentController.WinShowPropertiesSet.Properties[] lineProps)
        {
            int[] lineIndices = new int[lineProps.Length];
            for(int a = 0; a < lineIndices.Length; a++)
            {
                lineIndices[a] = lineProps[a].lineIndex;
            }

            if(onWinLineShowWithLineIndex != null)
            {
                onWinLineShowWithLineIndex.Invoke(lineIndices);
            }

            if (onWinLineShowWithSingleLineIndex != null && lineIndices.Length > 0)
            {
                onWinLineShowWithSingleLineIndex.Invoke(lineIndices[0]);
            }
        }

        void HandleLineIndexEvent(int targetIndex)
        {
            if (onWinLineShowWithLineIndex != null)
            {
                onWinLineShowWithLineIndex.Invoke( new int[] { targetIndex });
            }

            if (onWinLineShowWithSingleLineIndex != null)
            {
                onWinLineShowWithSingleLineIndex.Invoke(targetIndex);
            }
        }
    }

}
