/*
 * Scales this object in x and y each frame by its world z distance from a reference: factor 0.1
 * and a difference of 2 give scale 1.2, while equal z gives 1; z scale is kept.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ZDependentScaler : MonoBehaviour
    {
        [SerializeField]
        private float scaleFactor;
        [SerializeField]
        private Transform zDefiner;

        private void Update()
        {
            float deltaScaleRate = 1f + ((this.transform.position.z - zDefiner.transform.position.z) * scaleFactor);
            this.transform.localScale = new Vector3(deltaScaleRate, deltaScaleRate, this.transform.localScale.z);
        }

    }
}
