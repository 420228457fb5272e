/*
 * Spawns a copy of a prefab at each picked item's position, where the prefab is the first entry of
 * that pick's result. Result evaluation and click handling come from the base class. Spawned
 * copies are tracked in a list so the next pre-activation setup can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class GeneratePrefabRevealSelectionGame : RevealSelectionBase
    {
        List<GameObject> generatedObjects;

        protected override void Awake()
        {
            base.Awake();
            // Filled by GeneratePrefab and walked by ClearGeneratedObjects at each pre-activation.
            generatedObjects = new List<GameObject>();
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            ClearGeneratedObjects();
        }

        protected override void ExecuteSelectedItemRevealResult(SelectableItem selectedGameObject, object[] result)
        {
            GeneratePrefab(result[0] as GameObject, selectedGameObject.transform.position);
        }

        void ClearGeneratedObjects()
        {
            for(int i = 0; i < generatedObjects.Count; ++i)
            {
                Destroy(generatedObjects[i]);
            }
        }

        void GeneratePrefab(GameObject prefab, Vector3 position)
        {
            var generatedPrefab = Instantiate<GameObject>(prefab);
            generatedObjects.Add(generatedPrefab);
            // Parenting under this panel keeps the copy in the panel's hierarchy. Scale is set to
            // one after parenting, and the world position is then set to the clicked item's
            // position.
            generatedPrefab.transform.SetParent(transform);
            generatedPrefab.transform.localScale = Vector3.one;
            generatedPrefab.transform.position = position;
        }
    }
}
