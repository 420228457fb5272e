/*
 * Abstract Unity component whose subclasses turn line-present properties into an array of
 * LineRenderer lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public abstract class LineRendererPresentInitiator : MonoBehaviour
    {
        public abstract List<LineRenderer>[] ExecuteInitiateLine(LineResultPresentExecutor.LinePresentProperties presentProperties);
    }
}
