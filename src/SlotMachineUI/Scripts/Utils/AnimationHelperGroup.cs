/*
 * Fans one key out to several AnimationHelper components. ExecuteProperties finds every group
 * whose key matches. For each helper listed in that group, it calls ExecuteAnimationHelper with
 * the entry's own executeKey. One group key can therefore trigger differently named commands on
 * different helpers.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class AnimationHelperGroup : MonoBehaviour
	{
        [SerializeField]
        private Properties[] propertieses;

        public void ExecuteProperties(string key)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].key == key)
                {
                    Properties.HelperProperties[] helperPropertieses = propertieses[i].HelperPropertieses;
                    // Helpers run in list order, and every matching group runs, so a key that
                    // appears in two groups fires both sets of helpers.
                    for (int j = 0; j < helperPropertieses.Length; j++)
                    {
                        helperPropertieses[j].helper.ExecuteAnimationHelper(helperPropertieses[j].executeKey);
                    }
                }
            }
        }

        [Serializable]
        public class Properties
        {
            public string key;
            public HelperProperties[] HelperPropertieses;

            [Serializable]
            public class HelperProperties
            {
                public AnimationHelper helper;
                public string executeKey;
            }
        }
	}
}
