/*
 * Finds which reels hold at least one targeted symbol and passes those reels to a serialized event
 * when the enforcer presentation starts. The chosen reels are kept, so subclasses can read them
 * later. Ending the presentation does nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature
{
    public abstract class ReelSymbolEnforcer : SymbolEnforcer
    {
        [SerializeField]
        private ReelObjectsEvent startPresentationCaller;

        private ReelObject[] involvedReelObjects;
        protected ReelObject[] InvolvedReelObjects { get { return involvedReelObjects; } }
        protected override void StartEnforcerPresentation(List<ReelObjectSymbol> targetedSymbolObjects)
        {
            // The set is stored before the event fires, so listeners and subclasses that read
            // InvolvedReelObjects see the same reels.
            involvedReelObjects = IdentifyInvoledReelObjects(targetedSymbolObjects);
            startPresentationCaller.Invoke(involvedReelObjects);
        }

        protected override void EndEnforcerPresentation(List<ReelObjectSymbol> targetedSymbolObjects)
        {
        }

        private ReelObject[] IdentifyInvoledReelObjects(List<ReelObjectSymbol> targetedSymbolObjects)
        {
            List<ReelObject> involvedReelObjects = new List<ReelObject>();
            // Keeps the order of ReelObjects. A reel is added once even if it holds several
            // targets, because the inner loop breaks on the first match. An empty target list
            // gives an empty array.
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                bool isInvolved = false;
                for (int j = 0; j < targetedSymbolObjects.Count; j++)
                {
                    if (ReelObjects[i].Contains(targetedSymbolObjects[j]))
                    {
                        isInvolved = true;
                        break;
                    }
                }
                if (isInvolved)
                {
                    involvedReelObjects.Add(ReelObjects[i]);
                }
            }
            return involvedReelObjects.ToArray();
        }
    }
}
