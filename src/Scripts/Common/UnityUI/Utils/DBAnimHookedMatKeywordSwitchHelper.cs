/*
 * Swaps materials on DragonBones display components whenever an animation plays. Awake looks up a
 * DragonBoneUACHelper or, if there is none, a DragonBoneStateMachine, and subscribes to its
 * onAnimationPlayed. It also collects every UnityUGUIDisplay under that object, inactive ones
 * included. On each played animation, any display whose current material name ends with the
 * configured suffix gets the target material.
 */
using DragonBones;
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// DragonBoneAnimation の再生、マテリアル(Keyword)へのスイッチをセットするヘルパー
    /// </summary>
    public class DBAnimHookedMatKeywordSwitchHelper : MonoBehaviour
    {
        /// <summary>
        /// Unity アニメーションキーのハンドラ
        /// </summary>
        [SerializeField] private DragonBoneUACHelper dbHelper;

        [SerializeField] private DragonBoneStateMachine dbStateMachine;

        /// <summary>
        /// プロパティ
        /// </summary>
        [SerializeField] private Properties properties;

        /// <summary>
        /// ディスプレイコンポーネント群
        /// </summary>
        UnityUGUIDisplay[] displayCompents;

        private void Awake()
        {
            if (dbHelper == null)
            {
                dbHelper = GetComponent<DragonBoneUACHelper>();
            }

            if (dbStateMachine == null)
            {
                dbStateMachine = GetComponent<DragonBoneStateMachine>();
            }

            UnityEngine.Transform targetTrans = null;

            // The helper wins when both are present. Only one source is subscribed, so animations
            // played by the other never trigger a swap.
            if (dbHelper != null)
            {
                dbHelper.onAnimationPlayed += OnAnimationPlayed;
                targetTrans = dbHelper.transform;
            }
            else if (dbStateMachine != null)
            {
                dbStateMachine.onAnimationPlayed += OnAnimationPlayed;
                targetTrans = dbStateMachine.transform;
            }

            // The displays are collected once here, so displays created later are not checked.
            displayCompents = targetTrans.GetComponentsInChildren<UnityUGUIDisplay>(true);
        }

        private void OnAnimationPlayed(string key)
        {
            for (int i = 0; i < displayCompents.Length; i++)
            {
                var tMat = displayCompents[i].material;

                // The name must be strictly longer than the suffix, so a material named exactly
                // the suffix is left alone. Example: "Body_DB_BlendMode_Grab_Mat" matches the
                // default suffix. The animation key is not used.
                if (tMat.name.Length > properties.targetEndingKeywords.Length
                    && tMat.name.Substring(tMat.name.Length - properties.targetEndingKeywords.Length) == properties.targetEndingKeywords)
                {
                    displayCompents[i].material = properties.targetMaterial;
                }
            }
        }

        [Serializable]
        public class Properties
        {
            public Material targetMaterial;
            public string targetEndingKeywords = "DB_BlendMode_Grab_Mat";
        }
    }
}
