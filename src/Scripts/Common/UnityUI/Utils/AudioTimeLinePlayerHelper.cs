/*
 * Plays a timed sequence of sounds selected by a string key. Execute gathers the audio entries of
 * every timeline whose key matches, copies them into a fresh run list and records the start time.
 * Update then starts each entry once, when the elapsed time reaches its start offset.
 * StopExecution stops only the entries already started in the current run and halts further
 * scheduling. Playback goes through SlotMachineAudioController by entity and key.
 */
using ValbeTia.SlotMachine.UnityUI.Audio;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// タイムラインに沿ってオーディオを再生するヘルパー
    /// </summary>
    public class AudioTimeLinePlayerHelper : MonoBehaviour
    {
        /// <summary>
        /// オーディオフロー
        /// </summary>
        [SerializeField] private SlotMachineAudioController audioController;

        /// <summary>
        /// タイムラインプロパティ
        /// </summary>
        [SerializeField] private TimeLineProperties[] timeLinePropertieses;

        /// <summary>
        /// 稼働中フラグ
        /// </summary>
        private bool executing;

        /// <summary>
        /// 稼働中のサウンドリスト
        /// </summary>
        private List<ExecutingAudioProperties> executingPropertieses;

        /// <summary>
        /// 開始時
        /// </summary>
        private float startTime;

        /// <summary>
        /// 指定のキーで演出実行
        /// </summary>
        /// <param name="variantKey">Variant key.</param>
        public void Execute(string variantKey)
        {
            // Each call builds a new list that replaces the previous run, so a later StopExecution
            // only reaches sounds from this run, not ones still playing from an earlier call.
            this.executingPropertieses = new List<ExecutingAudioProperties>();

            for (int i = 0; i < timeLinePropertieses.Length; i++)
            {
                // Every timeline with a matching key contributes, so two timelines that share a
                // key are merged into one run.
                if (timeLinePropertieses[i].variantKey == variantKey)
                {
                    TimeLineProperties tProperties = this.timeLinePropertieses[i];

                    for (int j = 0; j < tProperties.audioPropertieses.Length; j++)
                    {
                        // Each entry is wrapped with its own playing flag and a copy of its
                        // settings, so a run never writes to the serialized timelines.
                        this.executingPropertieses.Add(new ExecutingAudioProperties(tProperties.audioPropertieses[j]));
                    }
                }
            }

            // With no matching entries the flag is left as it was, but the start time below is
            // still reset.
            if (this.executingPropertieses.Count != 0)
            {
                executing = true;
            }

            this.startTime = Time.time;
        }

        /// <summary>
        /// 実行を停止
        /// </summary>
        public void StopExecution()
        {
            for (int i = 0; i < this.executingPropertieses.Count; i++)
            {
                ExecutingAudioProperties tExecutingProperties = this.executingPropertieses[i];

                // Entries whose start time had not yet been reached were never played, so there is
                // nothing to stop for them.
                if (tExecutingProperties.playing)
                {
                    this.audioController.StopAudio(tExecutingProperties.audioProperties.targetEntity, tExecutingProperties.audioProperties.targetKey);
                }
            }

            executing = false;
        }

        private void Update()
        {
            if (executing)
            {
                // Elapsed time since Execute, in scaled game seconds from Time.time. Example: with
                // entries at 0.5 and 1.2 seconds, a frame 0.6 seconds in starts only the first,
                // and the second waits for a frame at or after 1.2.
                float tInterval = Time.time - this.startTime;

                for (int i = 0; i < this.executingPropertieses.Count; i++)
                {
                    ExecutingAudioProperties tExecutingProperties = this.executingPropertieses[i];

                    if (!tExecutingProperties.playing)
                    {
                        if (tInterval >= tExecutingProperties.audioProperties.startTime)
                        {
                            this.audioController.PlayAudio(tExecutingProperties.audioProperties.targetEntity, tExecutingProperties.audioProperties.targetKey, 1f, false, false);
                            // Marking the entry as played keeps later frames from starting it
                            // again. The executing flag itself stays true until StopExecution,
                            // even after all entries have played.
                            tExecutingProperties.playing = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// オーディオプロパティ
        /// </summary>
        [Serializable]
        public class AudioProperties
        {
            /// <summary>
            /// 再生開始時間
            /// </summary>
            public float startTime;

            /// <summary>
            /// 音声再生タイプ
            /// </summary>
            public AudioEntity targetEntity;

            /// <summary>
            /// 音声再生キー
            /// </summary>
            public string targetKey;
        }

        /// <summary>
        ///  実行中のオーディオプロパティ
        /// </summary>
        [Serializable]
        public class ExecutingAudioProperties
        {
            /// <summary>
            /// オーディオプロパティ
            /// </summary>
            public AudioProperties audioProperties;

            /// <summary>
            /// 再生済みフラグ
            /// </summary>
            public bool playing;

            /// <summary>
            /// Copies the three fields into a new AudioProperties instead of keeping the given
            /// reference.
            /// </summary>
            public ExecutingAudioProperties (AudioProperties clone)
            {
                this.audioProperties = new AudioProperties();
                this.audioProperties.startTime = clone.startTime;
                this.audioProperties.targetEntity = clone.targetEntity;
                this.audioProperties.targetKey = clone.targetKey;
                this.playing = false;
            }
        }

        /// <summary>
        /// タイムラインプロパティ
        /// </summary>
        [Serializable]
        public class TimeLineProperties
        {
            /// <summary>
            /// タイムラインキー
            /// </summary>
            public string variantKey;

            /// <summary>
            /// オーディオプロパティ群
            /// </summary>
            public AudioProperties[] audioPropertieses;
        }
    }
}
