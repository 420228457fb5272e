/*
 * Swaps the texture, and optionally the material, of every DragonBones UI display under this
 * object, chosen by key. Awake gathers the displays once, inactive ones included, so displays
 * created later are untouched.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class DragonBoneUIMaterialSwapper : MonoBehaviour {

        #region UnityEditorSettings


        [SerializeField]
        private Properties[] propertieses;

        #endregion

        private DragonBones.UnityUGUIDisplay[] renderers;

        private void Awake() {
            this.renderers = gameObject.GetComponentsInChildren<DragonBones.UnityUGUIDisplay>(true);
        }

        public void Execute(string key) {
            for(int i = 0; i < propertieses.Length; i++) {
                // Every entry whose key matches is applied in order, so a later duplicate key
                // wins; the texture is set even when null, the material only when assigned.
                if(propertieses[i].key == key) {
                    Texture targetTexture = propertieses[i].texture;
                    Material targetMaterial = propertieses[i].material;

                    for(int j = 0; j < this.renderers.Length; j++) {
                        this.renderers[j].texture = targetTexture;
                    }

                    if(targetMaterial != null) {
                        for (int j = 0; j < this.renderers.Length; j++) {
                            this.renderers[j].material = targetMaterial;
                        }
                    }

                }
            }
        }

        [System.Serializable]
        public class Properties {

            public string key;
            public Texture texture;
            public Material material;
        
        }

    }
}
