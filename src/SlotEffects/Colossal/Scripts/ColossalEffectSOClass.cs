/*
 * A ScriptableObject asset holding colossal effect entries; ColossalManager picks the first entry
 * whose pattern type string and symbol ID both match, then uses its prefab and scale flag.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    [CreateAssetMenu(fileName = "ColossalEffectData", menuName = "UnityUISlotMachine/Colossal/ColossalEffectData", order = 0)]
    public class ColossalEffectSOClass : ScriptableObject
    {
        public ColossalEffectData[] EffectData;
    }

    [System.Serializable]
    public class ColossalEffectData
    {
        public string PatternType;
        public int    SymbolID;

        public string SoundEffectKey;
        public GameObject EffectPrefab;
        public bool bShouldScaleImage = true;

        /// <summary>
        /// Defaults for newly created array entries in the asset.
        /// </summary>
        public ColossalEffectData()
        {
            bShouldScaleImage = true;
            PatternType = "2x3";
            SymbolID = 101;
            SoundEffectKey = "";
        }
    }
}
