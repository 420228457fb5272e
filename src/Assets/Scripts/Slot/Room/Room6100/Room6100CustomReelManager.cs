using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The respin wilds of Room6100: a respin object stands over each wild that holds its place for the respin,
    /// from the bonus spin animation until the respin's result is presented.
    /// </summary>
    public class Room6100CustomReelManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject respinObjectPrefab;

        private readonly Dictionary<GameObject, GameObject> respinObjects = new Dictionary<GameObject, GameObject>();

        /// <summary>Puts a respin object over the symbol, once.</summary>
        public void ActiveRespinObject(GameObject symbol)
        {
            if (CheckRespinObjectStatus(symbol))
                return;

            GameObject respinObject = respinObjectPrefab != null ? Instantiate(respinObjectPrefab, transform) : new GameObject("RespinWild");
            respinObject.transform.SetParent(transform);
            respinObject.transform.position = symbol.transform.position;
            respinObject.SetActive(true);
            respinObjects[symbol] = respinObject;
        }

        /// <summary>True while the symbol holds a respin object.</summary>
        public bool CheckRespinObjectStatus(GameObject symbol)
        {
            GameObject respinObject;
            return respinObjects.TryGetValue(symbol, out respinObject) && respinObject != null && respinObject.activeSelf;
        }

        /// <summary>Takes every respin object away: the respin is over.</summary>
        public void CleanRespinWild()
        {
            foreach (GameObject respinObject in respinObjects.Values)
            {
                if (respinObject != null)
                    Destroy(respinObject);
            }
            respinObjects.Clear();
        }

        /// <summary>Stops the respin objects' animations before the reels spin again.</summary>
        public void CleanWildAnimation()
        {
            foreach (GameObject respinObject in respinObjects.Values)
            {
                if (respinObject == null)
                    continue;
                tk2dSpriteAnimator animator = respinObject.GetComponentInChildren<tk2dSpriteAnimator>();
                if (animator != null)
                    animator.StopAndResetFrame();
            }
        }
    }
}
