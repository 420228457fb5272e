/*
 * Instantiates copies of a prefab under a holder object and keeps every copy it makes in a list,
 * so callers can fetch one by index or destroy them all at once through CleanUp. Awake must run
 * before Generate, because Awake creates that list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.Utils.UI
{
    public class UIContentGenerator : MonoBehaviour
    {
        [SerializeField]
        GameObject holder;

        [SerializeField]
        GameObject prefab;

        List<GameObject> generatedObjects;

        public List<GameObject> GeneratedObjects { get { return generatedObjects; } }

        void Awake()
        {
            if (holder == null)
            {
                Debug.LogError(string.Format("On {0} : UIContentGenerator : holder is missing!", gameObject.name));
            }

            if (prefab == null)
            {
                Debug.LogError(string.Format("On {0} : UIContentGenerator : prefab is missing!", gameObject.name));
            }

            generatedObjects = new List<GameObject>();
        }

        public GameObject Generate()
        {
            GameObject content = Instantiate(prefab);
            content.transform.SetParent(holder.transform);
            // Reset to unit scale after parenting, because SetParent keeps world scale by default
            // and would adjust the local scale to the holder's.
            content.transform.localScale = Vector3.one;

            generatedObjects.Add(content);

            return content;
        }

        public List<GameObject> MassGenerate(int count)
        {
            List<GameObject> objs = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                objs.Add(Generate());
            }
            return objs;
        }

        public GameObject GetContent(int index)
        {
            // Indices past the end return null instead of throwing.
            if (index > (generatedObjects.Count - 1))
            {
                return null;
            }
            return generatedObjects[index];
        }

        public void CleanUp()
        {
            for (int i = 0; i < generatedObjects.Count; i++)
            {
                Destroy(generatedObjects[i]);
            }
            // Clear after destroying so the list keeps no destroyed references.
            generatedObjects.Clear();
        }
    }
}
