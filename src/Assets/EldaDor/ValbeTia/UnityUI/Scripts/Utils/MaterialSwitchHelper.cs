/*
 * Swaps the material on every Renderer beneath this object, choosing the material from a
 * serialized table by a string key.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MaterialSwitchHelper : MonoBehaviour
    {
        [SerializeField]
        private Properties[] propertieses;

        private Renderer[] renderers;

        private void Awake()
        {
            // Cached once here, inactive children included, so renderers added after Awake are not
            // switched.
            renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
        }

        public void Execute(string key)
        {
            // Every entry whose key matches is applied in order, so with duplicate keys the last
            // one wins; an unknown key changes nothing.
            for (int i = 0; i < this.propertieses.Length; i++)
            {
                if (propertieses[i].key == key)
                {
                    Material targetMat = propertieses[i].material;

                    for (int j = 0; j < renderers.Length; j++)
                    {
                        renderers[j].material = targetMat;
                    }
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public Material material;
        }
    }
}
