/*
 * Runs Animator commands chosen by key from a list set up in the Inspector. ExecuteAnimationHelper
 * scans every entry and applies each one whose key matches, so entries sharing a key all run in
 * list order. The entry's messageType decides how its values array is read.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class AnimationHelper : MonoBehaviour
	{
        [SerializeField]
        private Properties[] propertieses;

        public void ExecuteAnimationHelper(string key)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].key == key)
                {
                    ExecuteProperties(propertieses[i]);
                }
            }
        }

        private void ExecuteProperties(Properties properties)
        {
            if (properties.messageType == MessageType.SetBool)
            {
                // values[0] is the bool parameter name and values[1] its text value; bool.Parse
                // accepts "true" or "false" in any case and throws on anything else, such as "1".
                properties.targetedAnimator.SetBool(properties.values[0], bool.Parse(properties.values[1]));
            }
            else if (properties.messageType == MessageType.SetTrigger)
            {
                // SetTrigger and Play read only values[0], so any extra values are ignored.
                properties.targetedAnimator.SetTrigger(properties.values[0]);
            }
            else if (properties.messageType == MessageType.Play)
            {
                properties.targetedAnimator.Play(properties.values[0]);
            }
        }

        [Serializable]
        public class Properties
        {
            public string key;
            public Animator targetedAnimator;
            public MessageType messageType;
            public string[] values;
        }

        public enum MessageType
        {
            SetBool,
            SetTrigger,
            Play
        }
	}
}
