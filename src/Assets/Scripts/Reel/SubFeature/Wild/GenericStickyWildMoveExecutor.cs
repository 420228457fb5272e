/*
 * Spawns one node prefab per destination under this transform and converts each world destination
 * into a local position. Every configured node executor then places or animates the node, after
 * which a PresentWild trigger is fired on it. Nodes are spawned all at once when executeInterval
 * is zero; otherwise a coroutine spawns one per interval. Spawned nodes are tracked so
 * ClearAllGeneratedNodes can destroy them together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild
{
    public class GenericStickyWildMoveExecutor : MonoBehaviour
    {
        [SerializeField]
        private GameObject nodePrefab;
        [SerializeField]
        private StickyWildNodeExecutor[] nodeExecutor;
        [SerializeField]
        private float executeInterval;

        private List<GameObject> generatedNodes;

        private void Awake()
        {
            generatedNodes = new List<GameObject>();
        }

        public void Execute(List<Vector3> destinations)
        {
            if (executeInterval == 0.0f)
            {
                for (int i = 0; i < destinations.Count; i++)
                {
                    GenerateAndPresentNode(destinations[i]);
                }
                return;
            }
            StartCoroutine(ExecuteWithInterval(destinations));
        }

        IEnumerator ExecuteWithInterval(List<Vector3> destinations)
        {
            for (int i = 0; i < destinations.Count; i++)
            {
                // The wait comes before each spawn. With executeInterval 0.3 and three
                // destinations, nodes appear at 0.3, 0.6 and 0.9 seconds.
                yield return new WaitForSeconds(executeInterval);
                GenerateAndPresentNode(destinations[i]);
            }
        }

        private void GenerateAndPresentNode(Vector3 destination)
        {
            GameObject node = Instantiate(nodePrefab);
            // SetParent keeps the world transform by default, so the scale is reset to one
            // afterwards and the node takes on this object's scale.
            node.transform.SetParent(transform);
            node.transform.localScale = Vector3.one;
            Vector3 rPos = CalculateRelativePos(destination);
            if (nodeExecutor != null)
            {
                // Executors run in array order on the same node, so a later executor can build on
                // the position an earlier one set.
                for (int j = 0; j < nodeExecutor.Length; j++)
                {
                    nodeExecutor[j].HandlePostGenerate(node, rPos);
                }
            }
            generatedNodes.Add(node);
            // The trigger is optional; nodes without the handler are placed but get no PresentWild
            // event.
            if (node.GetComponent<GenericUnityEventTriggerHandler>() != null)
            {
                node.GetComponent<GenericUnityEventTriggerHandler>().TriggerEvent("PresentWild");
            }
        }

        private Vector3 CalculateRelativePos(Vector3 worldPos)
        {
            // Divides by lossyScale.x only, which treats the scale as uniform. A destination 200
            // world units to the right under scale 2 gives local x 100.
            return (worldPos - transform.position) / transform.lossyScale.x;
        }

        public void ClearAllGeneratedNodes()
        {
            // Covers a call made before Awake has created the list.
            if (generatedNodes == null)
            {
                return;
            }
            for (int i = 0; i < generatedNodes.Count; i++)
            {
                Destroy(generatedNodes[i]);
            }
            // A fresh list replaces the one whose nodes were just destroyed, so no destroyed
            // references remain tracked.
            generatedNodes = new List<GameObject>();
        }
    }
}
