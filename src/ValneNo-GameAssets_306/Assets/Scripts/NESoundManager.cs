/*
 * Holds two unrelated pieces: a serializable set of slot symbol sprites keyed by numeric code
 * strings, and a sound manager singleton that persists across scene loads. The sprite set builds
 * its lookup table lazily on the first call to GetSpriteList or GetSprite, copying the sprite
 * fields as they are at that moment. Sprites assigned after that first call are not seen by either
 * method. The static Play and the instance PlaySfx both forward to the singleton Instance. PlaySfx
 * adds a new numbered child GameObject under the manager on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UtilityBox;
using ValbeTia.SlotMachine.Sound;


namespace ValbeTia.SlotMachine
{
    [System.Serializable]
    public class SlotSymbolSpriteSet
    {
        public Sprite symA_101;
        public Sprite symK_102;
        public Sprite symQ_103;
        public Sprite symJ_104;
        public Sprite sym10_105;
        public Sprite symI_201;
        public Sprite symII_202;
        public Sprite symIII_203;
        public Sprite symIV_204;
        public Sprite symV_205;
        public Sprite symWild_1;
        public Sprite symFree_2;
        public Sprite symBonus_3;
        public Sprite symExtraWild_4;
        public Sprite symJackpot_5;

        /// <summary>
        /// Stays null until the first lookup, then holds 15 entries and is never rebuilt.
        /// </summary>
        private Dictionary<string, Sprite> spriteDictionary;

        private void ConstructDictionary()
        {
            spriteDictionary = new Dictionary<string, Sprite>() {
                { "101", symA_101 },
                { "102", symK_102 },
                { "103", symQ_103 },
                { "104", symJ_104 },
                { "105", sym10_105 },
                { "201", symI_201 },
                { "202", symII_202 },
                { "203", symIII_203 },
                { "204", symIV_204 },
                { "205", symV_205 },
                { "1", symWild_1 },
                { "2", symFree_2 },
                { "3", symBonus_3 },
                { "4", symExtraWild_4 },
                { "5", symJackpot_5 }
             };
        }

        /// <summary>
        /// Gathers the dictionary values and drops unassigned sprites, so the result can hold fewer
        /// than 15 entries. Positions in the list therefore do not map back to symbol codes.
        /// </summary>
        public List<Sprite> GetSpriteList()
        {
            if (spriteDictionary == null) this.ConstructDictionary();

            Sprite[] spriteArray = new Sprite[spriteDictionary.Count];
            spriteDictionary.Values.CopyTo(spriteArray, 0);

            List<Sprite> returnSpriteList = new List<Sprite>();
            foreach (Sprite element in spriteArray)
            {
                if (element != null) returnSpriteList.Add(element);
            }
            return returnSpriteList;
        }

        /// <summary>
        /// An unknown key logs a message and returns null. A known key whose sprite was never
        /// assigned also returns null, but without logging. A null key makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public Sprite GetSprite(string spriteKey)
        {
            if (spriteDictionary == null) this.ConstructDictionary();

            if (spriteDictionary.ContainsKey(spriteKey))
            {
                return spriteDictionary[spriteKey];
            }
            else
            {
                Debug.Log("the spritekey: " + spriteKey + " is not defined in the sprite list");
                return null;
            }
        }
    }

    public class NESoundManager : Singleton<NESoundManager>
    {
        [Header("AudioSource")]
        public AudioSource asBGM;
        private int counter;

        void Awake()
        {
            // Keeps this manager, and the sfx children parented to it, alive when a new scene
            // loads.
            DontDestroyOnLoad(this);
        }

        public static void Play(AudioClip audioClip)
        {
            // do not allow addition play now.
            Instance._Play(audioClip);
        }

        public void PlaySfx()
        {
            Instance._PlaySfx();
        }

        void _Play(AudioClip audioClip)
        {

        }

        void _PlaySfx()
        {
            // The counter is incremented before naming, so the first object is "sfx-1" and the
            // names stay unique for the life of this instance.
            counter++;
            GameObject go = new GameObject();
            go.name = "sfx-" + counter;
            go.transform.SetParent(transform);
        }
    }
}
