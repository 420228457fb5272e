/*
 * Spawns pooled copies of a prefab at random points in a rectangle around this object at a fixed
 * interval, from Execute until Stop. Awake prewarms poolSize inactive copies parented here. Update
 * spawns when the counter reaches the interval, and GetObject reuses the first inactive copy or
 * grows the pool. A coroutine deactivates each copy after liveTime, which returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class GameObjectSpawner : MonoBehaviour
    {
        #region UnityEditor Settings

        [SerializeField]
        private GameObject objectReference;
        [SerializeField]
        private float liveTime;
        [SerializeField]
        private int poolSize = 10;
        [SerializeField]
        private Vector2 spawnAreaVector;
		[SerializeField]
		private float spawnInterval;
        #endregion

        private List<GameObject> objectPool;
        private float spawnAreaHalfx;
        private float spawnAreaHalfy;
        private bool spawning;
        private float spawnCounter;
        private List<GameObject> spawnedObject;

        private void Awake()
        {
            // Half extents are fixed at Awake; e.g. (200, 100) gives x in -100..100 and y in
            // -50..50 local units.
            this.spawnAreaHalfx = spawnAreaVector.x / 2;
            this.spawnAreaHalfy = spawnAreaVector.y / 2;
            objectPool = new List<GameObject>();
            this.spawnedObject = new List<GameObject>();
            for (int i = 0; i < poolSize; i++)
            {
                objectPool.Add(InstantiateObject());
            }
        }

        void Update()
        {
            if (this.spawning)
            {
                // The counter is checked before this frame's time is added, so with interval 0 a
                // copy spawns every frame; Execute zeroes it, so the first spawn waits a full
                // interval.
                if (this.spawnCounter >= spawnInterval)
                {
                    SpawnObject();
                    this.spawnCounter = 0;
                }
                this.spawnCounter += Time.deltaTime;
            }
        }

        public void Execute()
        {
            this.spawning = true;
            this.spawnCounter = 0;
        }

        public void Stop()
        {
            // Stops new spawns only; copies already out still deactivate after liveTime.
            this.spawning = false;
        }

        private void SpawnObject()
        {
            GameObject targetObject = GetObject();
            targetObject.transform.localPosition = new Vector2(Random.Range(-this.spawnAreaHalfx, this.spawnAreaHalfx), Random.Range(-this.spawnAreaHalfy, this.spawnAreaHalfy));
            this.spawnedObject.Add(targetObject);
            StartCoroutine(DestroyGeneratedObject(targetObject, liveTime));
        }


        private GameObject GetObject()
        {
            for (int i = 0; i < objectPool.Count; i++)
            {
                if (!objectPool[i].gameObject.activeSelf)
                {
                    objectPool[i].gameObject.SetActive(true);
                    return objectPool[i];
                }
            }

            // When no inactive copy is free, the pool grows by one and never shrinks.
            GameObject newObject = InstantiateObject();
            newObject.gameObject.SetActive(true);
            objectPool.Add(newObject);
            return newObject;
        }

        private void UnSpawnObject(GameObject targetObject)
        {
            targetObject.gameObject.SetActive(false);
        }

        private GameObject InstantiateObject()
        {
            GameObject newObject = GameObject.Instantiate(this.objectReference.gameObject);
            newObject.transform.SetParent(this.transform);
			newObject.transform.localScale = Vector3.one;
            newObject.gameObject.SetActive(false);
            return newObject;
        }

        private IEnumerator DestroyGeneratedObject(GameObject targetObject, float liveTime)
        {
            yield return new WaitForSeconds(liveTime);
            UnSpawnObject(targetObject);
        }

    }
}
