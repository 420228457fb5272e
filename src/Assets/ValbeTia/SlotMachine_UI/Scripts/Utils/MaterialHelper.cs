using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MaterialHelper : MonoBehaviour {

        [SerializeField]
        private MaterialColorSetter materialColorSetter = new MaterialColorSetter();

        #region UnityEditorSetting

        [SerializeField]
        private Material targetMaterial;

        #endregion

        public void SetMaterialToFullTransparent() {
            Color newColor = targetMaterial.color;
            newColor.a = 0;
            targetMaterial.color = newColor;
        }

        /* <summary> Set the offset of main texture </summary>
         * <param name="value"> The value. </param> */
        public void SetYOffset(float value) {
            this.targetMaterial.SetTextureOffset("_MainTex", new Vector2(targetMaterial.mainTextureOffset.x, value));
        }

        /* <summary> Set the material color if the material is setup properly w/ Material Color Script. </summary>
         * <param name="value"> The value. </param> */
        public void SetMaterialColor(Color value) {
            if(materialColorSetter != null) {
                materialColorSetter.SetColor(value);
            }
        }

        [System.Serializable]
        public class MaterialColorSetter {

            public Renderer targetRenderer;
            public string colorCodeKey;

            public void SetColor(Color value) {
                if (string.IsNullOrEmpty(colorCodeKey)) {
                    colorCodeKey = "_MainColor";
                }
                this.targetRenderer.material.SetColor(colorCodeKey, value);
            }
        }
    }
}
