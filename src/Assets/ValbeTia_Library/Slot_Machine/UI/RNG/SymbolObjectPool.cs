/*
 * Keeps a pool of cloned symbol objects for each id, all parented under one holder, so reels reuse
 * objects instead of creating new ones. Setup must run first: it indexes the reference prefabs by
 * Id and creates baseCount inactive clones for each. AcquireSymbolObject hands out a free clone
 * and grows the pool when none is left. DisposeSymbolObject hides a clone and reparents it to the
 * holder so it can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    [System.Serializable]
    public class SymbolObjectPool
    {
        [SerializeField]
        private int baseCount = 25;
        [SerializeField]
        private int fallBackRetreiveId = 101;
        [SerializeField]
        private Transform holder;

        private Dictionary<int, List<ReelObjectSymbol>> objectPool;
        private Dictionary<int, ReelObjectSymbol> refDictionary;

        private System.Action<ReelObjectSymbol> onSymbolObjectInstantiated;

        public void Setup(Transform defaultHolder, ReelObjectSymbol[] symbolReferences, System.Action<ReelObjectSymbol> onSymbolObjectInstantiated)
        {
            // A holder set in the inspector takes precedence over the one passed in.
            if (holder == null)
            {
                holder = defaultHolder;
            }

            refDictionary = new Dictionary<int, ReelObjectSymbol>();

            objectPool = new Dictionary<int, List<ReelObjectSymbol>>();
            this.onSymbolObjectInstantiated = onSymbolObjectInstantiated;

            for (int i = 0; i < symbolReferences.Length; i++)
            {
                ReelObjectSymbol symbolCase = symbolReferences[i];

                // When ids repeat, the first reference is kept. Later ones are logged and skipped,
                // so no extra clones are made for them.
                if (refDictionary.ContainsKey(symbolCase.Id))
                {
                    Debug.LogError(string.Format("ReelController -> SymbolObjectPool -> Setup : Received symbol reference with same duplicated id!"));
                    continue;
                }

                refDictionary.Add(symbolCase.Id, symbolCase);

                List<ReelObjectSymbol> pool = new List<ReelObjectSymbol>();

                for (int j = 0; j < baseCount; j++)
                {
                    ReelObjectSymbol symbolObject = CreateSymbolObject(symbolCase);
                    symbolObject.gameObject.SetActive(false);

                    pool.Add(symbolObject);
                }

                objectPool.Add(symbolCase.Id, pool);
            }
        }

        public ReelObjectSymbol AcquireSymbolObject(int id)
        {
            if (!objectPool.ContainsKey(id))
            {
                Debug.LogError("trying to get unexisted object in pool! id: " + id);
                id = fallBackRetreiveId;
            }

            List<ReelObjectSymbol> targetPool = objectPool[id];

            for (int i = 0; i < targetPool.Count; i++)
            {
                ReelObjectSymbol target = targetPool[i];

                // An inactive clone that has been moved under another parent still counts as in
                // use until it is disposed.
                if (!target.gameObject.activeSelf && target.transform.parent == holder)
                {
                    target.gameObject.SetActive(true);
                    return target;
                }
            }

            return AppendNewSymbolObj(id);
        }

        public void DisposeSymbolObject(ReelObjectSymbol targetObj)
        {
            targetObj.gameObject.SetActive(false);
            // Reparenting to the holder is what makes the clone eligible for AcquireSymbolObject
            // again.
            targetObj.transform.SetParent(holder);
        }

        private ReelObjectSymbol AppendNewSymbolObj(int id)
        {
            ReelObjectSymbol newSymbol = CreateSymbolObject(refDictionary[id]);

            objectPool[id].Add(newSymbol);

            return newSymbol;
        }

        private ReelObjectSymbol CreateSymbolObject(ReelObjectSymbol symbolRef)
        {
            GameObject newSymbol = Object.Instantiate(symbolRef.gameObject);

            newSymbol.transform.SetParent(holder);
            // SetParent keeps world scale by default, so local scale is reset to one after
            // parenting.
            newSymbol.transform.localScale = Vector3.one;

            if (onSymbolObjectInstantiated != null)
            {
                // Runs for every clone, both the initial batch and later growth.
                onSymbolObjectInstantiated(newSymbol.GetComponent<ReelObjectSymbol>());
            }

            return newSymbol.GetComponent<ReelObjectSymbol>();
        }
    }
}
