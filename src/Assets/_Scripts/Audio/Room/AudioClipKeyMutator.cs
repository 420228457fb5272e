/*
 * Rewrites a separator-delimited audio clip key by swapping its second segment according to a
 * table set in the inspector. Setup supplies the separator and needs to run before ResolveKey.
 * ResolveKey splits the key and matches the first segment against each entry's target entity text.
 * It then looks the second segment up among that entry's origin strings and rejoins the pieces
 * with the replacement in place.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public class AudioClipKeyMutator : MonoBehaviour
    {
        [SerializeField]
        private string mutatorKey;
        [SerializeField]
        private MutatorProperties[] mutatorPropertieses;

        /// <summary>
        /// Holds the default char until Setup is called, and ResolveKey splits on whatever value is
        /// stored here.
        /// </summary>
        private char formatSeperator;

        public string MutatorKey { get { return mutatorKey; } }

        public void Setup(char formatSeperator)
        {
            this.formatSeperator = formatSeperator;
        }

        /// <summary>
        /// Will resolve the originFormat using the mutator keys
        /// and returns new formatted string, else returns the originFormat
        /// </summary>
        public string ResolveKey(string originFormat)
        {
            // A key without the separator yields a single piece, so it is returned unchanged; an
            // empty key behaves the same way.
            var splitStrings = originFormat.Split(formatSeperator);
            if (splitStrings.Length < 2)
                return originFormat;

            var isResolved = false;
            for (int i = 0; i < mutatorPropertieses.Length; i++)
            {
                var mutatorProperties = mutatorPropertieses[i];
                // The first segment is compared with the target entity's ToString text; an entry
                // that does not match or does not resolve lets the loop go on to later entries.
                if (mutatorProperties.targetEntity.ToString() == splitStrings[0])
                {
                    for (int j = 0; j < mutatorProperties.entityPropertieses.Length; j++)
                    {
                        if(splitStrings[1] == mutatorProperties.entityPropertieses[j].originString)
                        {
                            // Only the first matching origin string is replaced; with separator
                            // '_', "Music_Spin_Loop" and a "Music" entry mapping "Spin" to
                            // "FreeSpin" gives "Music_FreeSpin_Loop" after the rejoin below.
                            splitStrings[1] = mutatorProperties.entityPropertieses[j].replaceString;
                            isResolved = true;
                            break;
                        }
                    }
                }
                if (isResolved)
                    break;
            }

            if (!isResolved)
                return originFormat;

            originFormat = "";
            // The separator is inserted between pieces only, so the rebuilt key has the same
            // number of segments as the input.
            for (int i = 0; i < splitStrings.Length; i++)
            {
                originFormat += splitStrings[i];
                if(i != splitStrings.Length - 1)
                	originFormat += formatSeperator.ToString();
            }
            return originFormat;
        }

        [System.Serializable]
        public class MutatorProperties
        {
            public AudioEntity targetEntity;
            public EntityProperties[] entityPropertieses;

            [System.Serializable]
            public class EntityProperties
            {
                public string originString;
                public string replaceString;
            }
        }
    }
}
