/*
 * Turns extra-wild presentation data into a list of Vector3 targets and passes it to a serialized
 * event. The targets are either each symbol's destination or the world position of each distinct
 * reel involved. The data from PresentExtraWild is stored and fired at once, unless
 * holdForPresentation is set, in which case FireWildReelPresentation must be called from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PresentProperties = ValbeTia.SlotMachine.UnityUI.Reel.ExtraWildReelPresentor.ExtraWildReelPresentProperties;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class StandardExtraWildPresentor : ExtraWildReelPresentor
    {
        public enum PresentParameterType
        {
            SymbolsPos, 
            ReelPos
        }
        
        [SerializeField]
        private PresentParameterType parameterType;
        [SerializeField]
        private Vector3ListEvent onPresent;
        [SerializeField]
        private bool holdForPresentation;

        /// <summary>
        /// Set by PresentExtraWild, so FireWildReelPresentation needs that call to have happened
        /// first.
        /// </summary>
        private List<PresentProperties> presentPropertieses;
        
        protected override void PrePresentExtraWild(List<PresentProperties> presentPropertieses)
        {
        }

        protected override void PresentExtraWild(List<PresentProperties> presentPropertieses)
        {
            this.presentPropertieses = presentPropertieses;
            
            // When holding, the stored list waits for an external call to
            // FireWildReelPresentation.
            if (!holdForPresentation)
            {
                FireWildReelPresentation();
            }
        }

        public void FireWildReelPresentation()
        {
            List<Vector3> destinations = new List<Vector3>();

            if (parameterType == PresentParameterType.SymbolsPos)
            {
                for (int i = 0; i < presentPropertieses.Count; i++)
                {
                    destinations.Add(presentPropertieses[i].destination);
                }
            }

            else if (parameterType == PresentParameterType.ReelPos)
            {
                // Collects reel indexes from locationIndex.x in order of first appearance, without
                // repeats. Example: x values 2, 0, 2 give reels [2, 0].
                List<int> executedSpawnReel = new List<int>();
                
                for (int i = 0; i < presentPropertieses.Count; i++)
                {
                    if (!executedSpawnReel.Contains((int)presentPropertieses[i].locationIndex.x))
                    {
                        executedSpawnReel.Add((int)presentPropertieses[i].locationIndex.x);
                    }
                }
                
                for (int i = 0; i < executedSpawnReel.Count; i++)
                {
                    destinations.Add(ReelObjects[executedSpawnReel[i]].transform.position);
                }
            }
            
            // Listeners get an empty list when there are no present properties.
            onPresent.Invoke(destinations);
        }
    }
}
