/*
 * Recycles instances of one prefab. An object's active flag is its only pool state: inactive
 * members are free and active ones are in use. Init fills the pool with initialCount inactive
 * copies under holder, either from Awake or lazily from the first call that needs it. Acquire adds
 * one more copy when none is free, and the shown code never removes members. IPoolable components
 * on a member are notified on acquire, when they receive Dispose as their return callback, and
 * again on dispose.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField] private GameObject prefab;
        [SerializeField] private int initialCount = 10;
        [SerializeField] private Transform holder;

        /// <summary>
        /// Lets Awake and the lazy calls build the pool only once.
        /// </summary>
        private bool initedFlag = false;

        private List<GameObject> pool;    

        private void Awake()
        {
            Init();
        }

        public GameObject Acquire()
        {
            // Lazy initialization covers calls made before this component's Awake has run, for
            // example while its GameObject is inactive.
            if (!initedFlag) 
            {
                Init();
            }

            for (var i = 0; i < pool.Count; i++)
            {
                // Any code that calls SetActive(false) on an acquired object makes it free here,
                // without NotifyDispose or reparenting.
                if (!pool[i].activeSelf)
                {
                    pool[i].SetActive(true);
                    // The object is activated before notification, so an IPoolable can start
                    // coroutines in OnAcquired.
                    NotifyAcquired(pool[i]);
                    return pool[i];
                }
            }

            // Example: after 10 initial copies are all active, the 11th Acquire creates a new
            // member that stays in the pool.
            var newObject = InstantiateObject();
            newObject.SetActive(true);
            NotifyAcquired(newObject);
            return newObject;
        }

        public List<GameObject> GetAllActivatedObjects()
        {
            var ret = new List<GameObject>();
            // Before initialization this returns an empty list instead of initializing the pool.
            if (pool == null)
            {
                return ret;
            }

            for (var i = 0; i < pool.Count; i++)
            {
                if (pool[i].activeSelf)
                {
                    ret.Add(pool[i]);
                }
            }

            return ret;
        }

        public void Dispose(GameObject targetObject)
        {
            if (!initedFlag)
            {
                Init();
            }

            for (var i = 0; i < pool.Count; i++)
            {
                // Objects that are not members are ignored. Members are reparented to holder,
                // which undoes any SetParent done while they were in use.
                if (targetObject == pool[i])
                {
                    targetObject.SetActive(false);
                    targetObject.transform.SetParent(holder);
                    NotifyDispose(targetObject);
                    return;
                }
            }
        }

        public void DisposeAll()
        {
            if (!initedFlag)
            {
                Init();
            }

            for (var i = 0; i < pool.Count; i++)
            {
                // Only members that are currently active are deactivated and notified.
                if (pool[i].activeSelf)
                {
                    pool[i].SetActive(false);
                    pool[i].transform.SetParent(holder);
                    NotifyDispose(pool[i]);
                }
            }
        }

        private void Init()
        {
            if (initedFlag) {
                return;
            }
            initedFlag = true;
            if (prefab == null)
            {
                // A missing prefab is only logged, and initialization continues.
                Debug.LogError($"Object:{gameObject.name}, Function:{nameof(Init)}, variable:{nameof(prefab)}, Error:{"please assign prefab!"}");
            }

            pool = new List<GameObject>();
            // Example: initialCount 10 gives ten inactive copies. A value of 0 or less gives none,
            // and the pool grows on demand.
            for (var i = 0; i < initialCount; i++)
            {
                InstantiateObject();
            }
        }

        private GameObject InstantiateObject()
        {
            // If the prefab is active, the copy's Awake and OnEnable run before SetActive(false)
            // hides it.
            var newObject = Instantiate(prefab);
            pool.Add(newObject);
            newObject.transform.SetParent(holder);
            newObject.SetActive(false);
            return newObject;
        }

        private void NotifyDispose(GameObject targetObject)
        {
            // Only an IPoolable on the root object is notified; components on child objects are
            // not.
            if (targetObject.GetComponent<IPoolable>() != null)
            {
                targetObject.GetComponent<IPoolable>().OnDisposed();
            }
        }

        private void NotifyAcquired(GameObject targetObject)
        {
            if (targetObject.GetComponent<IPoolable>() != null)
            {
                // Hands over this pool's Dispose so the object can return itself.
                targetObject.GetComponent<IPoolable>().OnAcquired(Dispose);
            }
        }
    } 
}
