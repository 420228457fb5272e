/*
 * Scrolls a chain image vertically by moving its material's main texture offset. Awake makes sure
 * a material exists, records its starting offset and resets the offset to zero. While
 * SetStartMovingChain(true) is in effect, FixedUpdate lowers the y offset at m_Speed units per
 * second. GetIsFreeSpin tells ChainManager which holder the chain belongs to.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ChainBehaviour : MonoBehaviour
    {
        [SerializeField]
        private float m_Speed = 1.5f;

        private bool bStartMovingChain;

        [SerializeField]
        private bool bIsFreeSpin;

        [SerializeField]
        private Material m_ChainMaterial;

        /// <summary>
        /// Static, so every ChainBehaviour shares one value, and each Awake overwrites it.
        /// </summary>
        private static Vector2 m_InitialTextureOffset;

        //Awake
        private void Awake()
        {
            if(m_ChainMaterial == null)
            {
                Debug.Log("<color=yellow> Warning:: </color> m_ChainMaterial is null. Iterating Gameobject To Reference it");

                Image mImage = gameObject.GetComponent<Image>();
                // Copies the Image's material so offset changes on this chain do not reach other
                // Images using the same material.
                Material mMaterial = new Material(mImage.material);
                mImage.material = mMaterial;
                m_ChainMaterial = mImage.material;
            }

            m_InitialTextureOffset = m_ChainMaterial.GetTextureOffset("_MainTex");
            m_ChainMaterial.SetTextureOffset("_MainTex", new Vector2(0,0));
        }

        //Update
        private void FixedUpdate()
        {
            if (bStartMovingChain)
            {
                // Keeps x at the recorded value and lowers y; with speed 1.5 and a 0.02 fixed
                // step, y drops by 0.03 each step.
                m_ChainMaterial.SetTextureOffset("_MainTex", new Vector2(m_InitialTextureOffset.x, m_ChainMaterial.GetTextureOffset("_MainTex").y - m_Speed * Time.fixedDeltaTime));
            }
        }

        //Setters
        public void SetStartMovingChain(bool bShouldStart)
        {
            bStartMovingChain = bShouldStart;
        }

        //Getters
        public bool GetIsFreeSpin()
        {
            return bIsFreeSpin;
        }

    }
}
