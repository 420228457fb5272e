/*
 * Base for components that position or animate each freshly spawned wild node.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild
{
    public abstract class StickyWildNodeExecutor : MonoBehaviour
    {
        public abstract void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination);
    }
}
