/*
 * Hides transitionA and passes transitionB's Show as the delegate that Hide receives.
 */
using UnityEngine;

namespace ValbeTia.Utils.UI
{
    public class TwinUITransitionBridgeHelper : MonoBehaviour
    {
        [SerializeField]
        UITransitionHandler transitionA;
        [SerializeField]
        UITransitionHandler transitionB;

        public void Execute()
        {
            transitionA.Hide(transitionB.Show);
        }
    }
}
