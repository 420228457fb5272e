/*
 * Spawns pooled copies of a Rigidbody2D prefab at a timed interval, at random positions inside a
 * rectangle with random initial force and spin, and deactivates them once they fall below a local
 * y threshold. Awake prefills the pool with inactive instances, and Execute and Stop toggle
 * spawning. Update runs both the timer and the kill zone, and GetObject reuses any inactive pooled
 * object or grows the pool when all are in use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RigidBody2DSpawner : MonoBehaviour
    {
        [SerializeField]
        private int poolSize = 10;
        [SerializeField]
        private Rigidbody2D objectReference;
        [SerializeField]
        private Vector2 spawnAreaVector;
        [SerializeField]
        private Vector3 minInitialForce;
        [SerializeField]
        private Vector3 maxInitialForce;
        [SerializeField]
        private float spawnInterval;
        [SerializeField]
        private float killZoneYCoordinate;

        /// <summary>
        /// Every instance ever created, active or not; spawnedObject lists only those currently in
        /// play.
        /// </summary>
        private List<Rigidbody2D> objectPool;
        private float spawnAreaHalfx;
        private float spawnAreaHalfy;
        private bool spawning;
        private float spawnCounter;
        private List<Rigidbody2D> spawnedObject;

        private void Awake()
        {
            spawnAreaHalfx = spawnAreaVector.x / 2f;
            spawnAreaHalfy = spawnAreaVector.y/ 2f;

            objectPool = new List<Rigidbody2D>();
            this.spawnedObject = new List<Rigidbody2D>();

            for(int i = 0; i < poolSize; i++)
            {
                objectPool.Add(InstantiateObject());
            }
        }

        private void Update()
        {
            if (spawning)
            {
                // Execute restarts the counter from 0, so the first spawn comes only after
                // spawnInterval has elapsed; at 0.5 s with 0.1 s frames that is around the sixth
                // Update.
                if(spawnCounter >= spawnInterval)
                {
                    SpawnObject();
                    spawnCounter = 0f;
                }

                spawnCounter += Time.deltaTime;
            }

            // Runs even after Stop, so objects already in flight are still reclaimed; iterating
            // backwards keeps RemoveAt from skipping the next element.
            for(int i = spawnedObject.Count - 1; i>=0; i--)
            {
                if(spawnedObject[i].transform.localPosition.y <= killZoneYCoordinate)
                {
                    UnSpawnObject(spawnedObject[i]);
                    spawnedObject.RemoveAt(i);
                }
            }
        }

        public void Execute()
        {
            this.spawning = true;
            this.spawnCounter = 0f;
        }

        public void Stop()
        {
            this.spawning = false;
        }

        private void SpawnObject()
        {
            Rigidbody2D workObject = GetObject();
            // Local position relative to the spawner, centred on its origin: a spawnAreaVector of
            // (4,2) gives x in [-2,2] and y in [-1,1].
            workObject.transform.localPosition = new Vector2(Random.Range(-this.spawnAreaHalfx, this.spawnAreaHalfx), Random.Range(-this.spawnAreaHalfy, this.spawnAreaHalfy));
            // Clears velocity left over from a reused object's previous flight before the new
            // force is applied.
            workObject.velocity = Vector2.zero;
            workObject.AddForce(new Vector2(Random.Range(minInitialForce.x, maxInitialForce.x), Random.Range(minInitialForce.y, maxInitialForce.y)));
            // The z components of the min and max force vectors supply the torque range.
            workObject.AddTorque(Random.Range(minInitialForce.z, maxInitialForce.z));
            this.spawnedObject.Add(workObject);
        }

        private Rigidbody2D GetObject()
        {
            for(int i = 0; i < objectPool.Count; i++)
            {
                // activeSelf marks availability: an inactive instance is free, and it is activated
                // before being returned.
                if (!objectPool[i].gameObject.activeSelf)
                {
                    objectPool[i].gameObject.SetActive(true);
                    return objectPool[i];
                }
            }

            Rigidbody2D newObj = InstantiateObject();
            newObj.gameObject.SetActive(true);
            this.objectPool.Add(newObj);

            return newObj;
        }

        private void UnSpawnObject(Rigidbody2D targetObject)
        {
            targetObject.gameObject.SetActive(false);
        }

        private Rigidbody2D InstantiateObject()
        {
            Rigidbody2D newInstance = GameObject.Instantiate(objectReference.gameObject).GetComponent<Rigidbody2D>();
            // Instances live under the spawner, so spawn positions and the kill zone are both
            // measured in its local space; scale is reset to one after parenting.
            newInstance.transform.SetParent(this.transform);
            newInstance.transform.localScale = Vector3.one;
            newInstance.gameObject.SetActive(false);

            return newInstance;
        }
    }
}
