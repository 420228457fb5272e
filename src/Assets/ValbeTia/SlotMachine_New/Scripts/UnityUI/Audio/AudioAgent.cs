/*
 * Plays named clips through a shared SlotMachineAudioController. Each request's id is the entry
 * key with this agent's key appended. On Awake the agent finds a controller if none is assigned.
 * When registerOnAwake is set, it takes its agent key from the controller's registration;
 * otherwise SetAgentId must supply the key before PlayAudio does anything.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public class AudioAgent : MonoBehaviour
    {
        [Serializable]
        public class AudioProperties
        {
            public string key;
            public AudioEntity audioCategory;
            public AudioClip clip;
            public bool looping;
        }

        public AudioProperties[] audioPropertieses;

        [SerializeField]
        private SlotMachineAudioController audioController;

        [SerializeField]
        private bool registerOnAwake;

        private string agentKey;
        public string AgentKey
        {
            get
            {
                return agentKey;
            }
        }        

        void Awake()
        {
            if (audioController == null)
                audioController = FindObjectOfType<SlotMachineAudioController>().GetComponent<SlotMachineAudioController>();

            if (audioController == null)
            {
                Debug.LogError("On AudioAgent : no audioController detected!");
                return;
            }

            if(registerOnAwake)
                agentKey = audioController.RegisterAudioAgent(this);
        }
                        
        public void SetAgentId(string agentIdKey)
        {
            this.agentKey = agentIdKey;
        }

        public void PlayAudio(string key)
        {
            // With no key from registration or SetAgentId, playback is skipped without any
            // message.
            if (string.IsNullOrEmpty(agentKey))
                return;

            // Every entry whose key matches triggers a play, so duplicate keys play more than
            // once; with key "spin" and agent key "A1" the id sent is "spinA1".
            for (int i = 0; i < audioPropertieses.Length; i++)
            {
                if (audioPropertieses[i].key == key)
                {
                    audioController.PlayAudio(audioPropertieses[i].audioCategory, audioPropertieses[i].key + agentKey, 1f, false, false);
                }
            }
        }
    }
}
