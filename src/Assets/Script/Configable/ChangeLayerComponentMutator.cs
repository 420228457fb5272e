/*
 * Sets the Canvas sorting order of a generated object from a table keyed by component identifier.
 * MutateGeneratedComponent looks the identifier up in propertieses. On a match it takes the first
 * Canvas found on the generated object or its children and assigns the entry's replaceLayer to
 * that Canvas's sortingOrder. With no match, or no Canvas, the object is left untouched.
 */
using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.SlotMachineController;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// this is used to change layers of specific objects
    /// </summary>
    public class ChangeLayerComponentMutator : RequiredComponentHandler.ComponentMutator
    {
        [SerializeField] Properties[] propertieses;

        public override void MutateGeneratedComponent(RequiredComponentHandler.ComponentIdentifier componentIdentifier, GameObject generatedObj)
        {
            int replaceLayer;
            if (GetTargetLayer(componentIdentifier, out replaceLayer))
            {
                Canvas targetCavas = generatedObj.GetComponentInChildren<Canvas>();
                if (targetCavas != null) // if find a cavas, set its sorting order
                    targetCavas.sortingOrder = replaceLayer;
            }
        }

        private bool GetTargetLayer(RequiredComponentHandler.ComponentIdentifier componentIdentifier, out int replaceLayer)
        {
            // -999 only fills the out parameter; the caller reads replaceLayer only when true is
            // returned.
            replaceLayer = -999;
            // The first matching entry wins, so later duplicates for the same identifier are
            // ignored.
            for (int i = 0; i < propertieses.Length; i++)
            {
                Properties properties = propertieses[i];
                if (properties.componentIdentifier == componentIdentifier)
                {
                    replaceLayer = properties.replaceLayer;
                    return true;
                }
            }
            return false;
        }
        

        [System.Serializable]
        public class Properties
        {
            public RequiredComponentHandler.ComponentIdentifier componentIdentifier;
            public int replaceLayer;
        }
    }
}
