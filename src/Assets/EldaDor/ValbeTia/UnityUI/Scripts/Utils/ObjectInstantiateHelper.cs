/*
 * Spawns a copy of a prefab at this object's position or at a reference point, optionally parented
 * under a holder, then shifts it by an offset and activates it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ObjectInstantiateHelper : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefabReference;
        [SerializeField]
        private GameObject holder;
        [SerializeField]
        private Vector3 selfPosOffset;
        [SerializeField]
        private Transform spawnPosReference;

        public void ExecuteOnSelfPos()
        {
            // Instantiate
            GameObject instantiatedObj;

            if (holder != null)
            {
                // Without a holder the copy sits at the scene root.
                instantiatedObj = GameObject.Instantiate(prefabReference, this.holder.transform);
            }
            else
            {
                instantiatedObj = GameObject.Instantiate(prefabReference);
            }

            // The reference transform's world position takes priority over this object's.
            if (spawnPosReference != null)
            {
                instantiatedObj.transform.position = spawnPosReference.position;
            }
            else
            {
                instantiatedObj.transform.position = this.transform.position;
            }

            // The offset is added after the world position is set and is measured in the parent's
            // local space, so a scaled or rotated holder also scales or rotates the offset.
            instantiatedObj.transform.localPosition += selfPosOffset;

            // Make visible
            instantiatedObj.SetActive(true);
        }
    }
}
