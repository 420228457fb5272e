/*
 * Drives a DragonBones armature through a queue of animations and falls back to an idle animation
 * when the queue runs out. Public calls parse a text command into AnimationQueueItem entries in
 * animationQueues, then AnimationCompletedHandler plays the head through FadeAnimation.
 * FadeAnimation schedules the next step with a Unity Invoke timer sized from the clip's frame
 * count, not from DragonBones events. Each step schedules either AnimationCompletedHandler, which
 * drops the finished head, or ResumeIdle once one item is left. ResumeIdle empties the queue and
 * plays a fixed idle or a weighted random idle that re-picks itself.
 */
using DragonBones;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// DragonBone のステートマシン
    /// </summary>
    public class DragonBoneStateMachine : MonoBehaviour
    {
        /// <summary>
        /// ダビも含めた状態通知
        /// </summary>
        public Action<string> onAnimationPlayed;

        /// <summary>
        /// DragonBonesComponent
        /// </summary>
        [SerializeField] private UnityArmatureComponent dragonBoneComponent;

        /// <summary>
        /// アイドル（Unity アニメーションキー）のキー
        /// </summary>
        [SerializeField] private string idleAnimationKey;

        /// <summary>
        /// 複数通りのアイドルアニメーション再生を可能とするプロパティ
        /// </summary>
        [SerializeField] private DetailedIdleProperties detailedIdleProperties;

        /// <summary>
        /// 状態通知
        /// </summary>
        [SerializeField] private GenericUnityEventTriggerHandler stateReporter;

        /// <summary>
        /// デフォルトは一度だけ再生
        /// </summary>
        [SerializeField] private bool defaultPlayOnce = false;

        /// <summary>
        /// 再生キュー設定リスト
        /// </summary>
        private List<AnimationQueueItem> animationQueues;

        /// <summary>
        /// 詳細モード
        /// </summary>
        private bool detailedIdleMode = false;

        /// <summary>
        /// アイドルを無効にする
        /// </summary>
        private bool disableIdle;

        private void Awake()
        {
            
        }

        private void Start()
        {
            // Setup must run before the mode check below, because AcquireIdleAnimationData reads
            // the dictionary and thresholds that Setup builds.
            if (detailedIdleProperties != null)
            {
                detailedIdleProperties.Setup(dragonBoneComponent);
            }

            // Detailed mode needs at least one entry; with none, the fixed idleAnimationKey is
            // used.
            detailedIdleMode = detailedIdleProperties != null && detailedIdleProperties.HaveValidProperties();

            this.ResumeIdle();
        }

        /// <summary>
        /// 「何もしていなければ」で指定したアニメーションを再生
        /// </summary>
        /// <param name="parameter"></param>
        public void FdeInAnimationIfIdle(string parameter)
        {
            // An empty list means idle is playing, since ResumeIdle leaves one behind. While
            // queued clips run, the list holds at least the current clip, so the request is
            // dropped.
            if (this.animationQueues == null || this.animationQueues.Count == 0)
            {
                this.FadeInAnimation(parameter);
            }
        }

        /// <summary>
        /// アニメーションのフェードイン処理
        /// </summary>
        public void FadeInAnimation(string parameter)
        {
            if (dragonBoneComponent == null || dragonBoneComponent.animation == null)
            {
                return;
            }

            // Pending timers belong to the old queue; left running they would pop or replace items
            // of the new one.
            CancelInvoke("ResumeIdle");
            CancelInvoke("AnimationCompletedHandler");

            this.animationQueues = new List<AnimationQueueItem>();

            // Units are separated by '/', each being 'key' or 'key>startFrame', optionally
            // followed by '-loopCount'; for example "attack>10-2/win" queues attack from frame 10
            // twice, then win once, three items in all.
            foreach (string tUnitString in parameter.Split('/'))
            {
                string[] tComponents = tUnitString.Split('-');
                string tKey = tComponents[0];
                uint tStartFrame = 0;
                int tLoopCount = 1;

                // The loop count is read only when exactly one '-' appears; a count of 0 adds
                // nothing for that unit.
                if (tComponents.Length == 2)
                {
                    tLoopCount = int.Parse(tComponents[1]);
                }

                // The start frame is split off the part before '-', so '>' must come before '-'.
                if (tComponents[0].Contains(">"))
                {
                    string[] tPair = tComponents[0].Split('>');
                    tKey = tPair[0];
                    tStartFrame = uint.Parse(tPair[1]);
                }

                var tAnimData = dragonBoneComponent.animation.animations[tKey];

                if (tAnimData == null)
                {
                    Debug.LogError("on " + this.gameObject.name + " : DragonBoneStateMachine, received request to play unexisted animation: " + tKey);
                }

                for (int i = 0; i < tLoopCount; i++)
                {
                    this.animationQueues.Add(new AnimationQueueItem(tAnimData, tStartFrame));
                }
            }

            // Passing true plays the new head without removing it, since nothing in this queue has
            // finished yet.
            this.AnimationCompletedHandler(true);
        }

        /// <summary>
        /// Jumps the clip at the queue head to frameCount and plays it; the completion timer set by
        /// FadeAnimation keeps its original delay. Requires a non-empty queue.
        /// </summary>
        public void SkipCurrentAnimationByFrame(int frameCount)
        {
            if (dragonBoneComponent == null || dragonBoneComponent.animation == null)
            {
                return;
            }

            dragonBoneComponent.animation.GotoAndPlayByFrame(animationQueues[0].animationData.name, (uint)frameCount, -1);

            this.FireAnimationPlayedCallback(animationQueues[0].animationData.name);
        }

        /// <summary>
        /// The parameter is 'base&gt;units', where base is the clip expected to be playing and
        /// units use FadeInAnimation's '/' and '-' syntax without start frames. The new clips
        /// follow once base finishes instead of cutting it off.
        /// </summary>
        public void SmoothFadeAnimation(string parameter)
        {
            CancelInvoke("ResumeIdle");
            CancelInvoke("AnimationCompletedHandler");

            string[] tComponents = parameter.Split('>');
            string tBaseAnimationKey = tComponents[0];
            string[] tAnimationKeyUnits = tComponents[1].Split('/');
            DragonBones.AnimationState tCurrentAnimationState = dragonBoneComponent.animation.GetState(tBaseAnimationKey);
            bool tNeedInvoke = false;

            // If there is no queue, or base isn't playing, the new clips start at once.
            if (this.animationQueues == null || tCurrentAnimationState == null || !tCurrentAnimationState.isPlaying)
            {
                this.animationQueues = new List<AnimationQueueItem>();
            }
            else
            {
                tNeedInvoke = true;

                // A queue emptied by ResumeIdle gets base as its head, so the timed handler below
                // has an item to drop.
                if (animationQueues.Count == 0)
                {
                    animationQueues.Add(new AnimationQueueItem(dragonBoneComponent.animation.animations[tBaseAnimationKey], 0));
                }

                // Only the playing head stays; any later queued clips are replaced by the new
                // ones.
                for (int i = animationQueues.Count - 1; i >= 1; i--)
                {
                    animationQueues.RemoveAt(i);
                }

                // Fires when base's current pass ends; with a duration of 2s and currentTime 0.5s
                // it waits 1.5s, then the handler removes base and plays the first new clip.
                this.Invoke("AnimationCompletedHandler", tCurrentAnimationState._duration - tCurrentAnimationState.currentTime);
            }

            for (int i = 0; i < tAnimationKeyUnits.Length; i++)
            {
                string[] tSubComponents = tAnimationKeyUnits[i].Split('-');
                string tKey = tSubComponents[0];
                int tLoopCount = 1;

                if (tSubComponents.Length == 2)
                {
                    tLoopCount = int.Parse(tSubComponents[1]);
                }

                var tAnimData = dragonBoneComponent.animation.animations[tKey];

                for (int j = 0; j < tLoopCount; j++)
                {
                    this.animationQueues.Add(new AnimationQueueItem(tAnimData, 0));
                }
            }

            // With no timer pending, the first new clip plays now.
            if (!tNeedInvoke)
            {
                this.AnimationCompletedHandler(true);
            }
        }

        /// <summary>
        /// アイドルアニメーションを無効にする
        /// </summary>
        /// <param name="disableIdle">アイドルを無効にする</param>
        public void SetDisableIdle(bool disableIdle)
        {
            this.disableIdle = disableIdle;
        }

        /// <summary>
        /// skipRemove is true when a fresh queue starts and false when a timed clip has finished.
        /// The new head is played, and the last item schedules ResumeIdle while others schedule
        /// this handler again. With queue [a, b], a plays with this handler timed; when it fires, a
        /// is removed and b plays with ResumeIdle timed.
        /// </summary>
        private void AnimationCompletedHandler(bool skipRemove = false)
        {
            if (!skipRemove)
            {
                animationQueues.RemoveAt(0);
            }

            FadeAnimation(animationQueues[0], (animationQueues.Count == 1) ? "ResumeIdle" : "AnimationCompletedHandler");
        }

        /// <summary>
        /// Target of the by-name Invoke timers, which pass no arguments; it drops the finished head
        /// before playing the next.
        /// </summary>
        private void AnimationCompletedHandler()
        {
            this.AnimationCompletedHandler(false);
        }

        /// <summary>
        /// Plays one queued clip and schedules invokeMethod for when it should end, so queue
        /// progress runs on Unity's timer rather than on DragonBones completion.
        /// </summary>
        private void FadeAnimation(AnimationQueueItem item, string invokeMethod)
        {
            item.startTime = Time.time;

            // With defaultPlayOnce the clip plays once; otherwise -1 leaves the play count to
            // DragonBones' default.
            dragonBoneComponent.animation.FadeIn(item.animationData.name, -1, (defaultPlayOnce ? 1 : -1), 0, null, AnimationFadeOutMode.SameLayerAndGroup);

            // A nonzero start frame moves playback there after fading in; GetDuration shortens the
            // timer by the same frames.
            if (item.startFrame != 0)
            {
                dragonBoneComponent.animation.GotoAndPlayByFrame(item.animationData.name, item.startFrame, -1);
            }

            // Cancelling first keeps a single pending timer of this name.
            CancelInvoke(invokeMethod);
            Invoke(invokeMethod, item.GetDuration());

            ReportState(item.animationData.name);

            this.FireAnimationPlayedCallback(item.animationData.name);
        }

        /// <summary>
        /// Idle を再生する
        /// </summary>
        public void ResumeIdle()
        {
            // When idle is disabled the queue is left as it is. After the last clip it still holds
            // that clip, so FdeInAnimationIfIdle keeps ignoring requests.
            if (disableIdle)
            {
                return;
            }

            this.animationQueues = new List<AnimationQueueItem>();

            // Detailed idle plays one weighted random clip once, then this method runs again after
            // that clip's duration to pick the next.
            if (detailedIdleMode)
            {
                AnimationData tTargetAnimation = detailedIdleProperties.AcquireIdleAnimationData();

                dragonBoneComponent.animation.FadeIn(tTargetAnimation.name, 0, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);

                CancelInvoke("ResumeIdle");
                Invoke("ResumeIdle", tTargetAnimation.duration);

                ReportState(tTargetAnimation.name);

                this.FireAnimationPlayedCallback(tTargetAnimation.name);
            }
            else
            {
                // The fixed idle gets no timer, so nothing here re-schedules it; it plays until
                // another call fades something else in.
                dragonBoneComponent.animation.FadeIn(idleAnimationKey, 0, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);

                this.FireAnimationPlayedCallback(idleAnimationKey);
            }

            // stateReporter gets "Idle" in both modes, after the clip name in detailed mode.
            this.ReportState("Idle");
        }

        private void ReportState(string key)
        {
            // stateReporter is optional; without it, state changes reach only onAnimationPlayed.
            if (stateReporter != null)
            {
                stateReporter.TriggerEvent(key);
            }
        }

        private void FireAnimationPlayedCallback(string key)
        {
            if (this.onAnimationPlayed != null)
            {
                this.onAnimationPlayed.Invoke(key);
            }
        }

        /// <summary>
        /// アニメーション キューアイテムクラス
        /// </summary>
        public class AnimationQueueItem
        {
            /// <summary>
            /// アニメーション情報
            /// </summary>
            public AnimationData animationData;

            /// <summary>
            /// アニメーション開始フレーム
            /// </summary>
            public uint startFrame;

            /// <summary>
            /// アニメーション開始時間
            /// </summary>
            public float startTime;

            public AnimationQueueItem(AnimationData animationData, uint startFrame)
            {
                this.animationData = animationData;
                this.startFrame = startFrame;
            }

            /// <summary>
            /// Assumes 30 frames per second and counts from startFrame: 60 frames from frame 15
            /// gives 45 / 30 = 1.5 seconds.
            /// </summary>
            public float GetDuration()
            {
                return ((animationData.frameCount - this.startFrame) / 30f);
            }
        }

        /// <summary>
        /// 詳細アイドル処理クラス
        /// </summary>
        [Serializable]
        public class DetailedIdleProperties
        {
            /// <summary>
            /// Each entry pairs an animation key with a relative weight; the weights need not sum
            /// to 1.
            /// </summary>
            [SerializeField] private Properties[] propertieses = new Properties[0];

            /// <summary>
            /// アイドルアニメーション定義値リスト
            /// </summary>
            private float[] idleProportionList;

            /// <summary>
            /// アニメションへのマッピング
            /// </summary>
            private Dictionary<int, AnimationData> animationDataDictionary;

            /// <summary>
            /// 初期化
            /// </summary>
            public void Setup(UnityArmatureComponent uacComponent)
            {
                this.animationDataDictionary = new Dictionary<int, AnimationData>();

                if (this.propertieses != null && this.propertieses.Length != 0)
                {
                    // AnimationKey のアニメーション定義へのマッピングを構築
                    for (int i = 0; i < this.propertieses.Length; i++)
                    {
                        // Index i maps to propertieses[i], which is the index
                        // AcquireIdleAnimationData returns.
                        this.animationDataDictionary.Add(i, uacComponent.animation.animations[this.propertieses[i].key]);
                    }

                    // アイドルアニメ取得値取得配列を作成
                    this.CalculateProportion();
                }
            }

            /// <summary>
            /// アイドルアニメ値より、AnimationData を取得
            /// </summary>
            /// <returns></returns>
            public AnimationData AcquireIdleAnimationData()
            {
                // Picks an index by comparing a value in [0, 1] to the thresholds from
                // CalculateProportion, last (smallest) first. The first threshold i it does not
                // exceed selects entry i + 1, and passing none selects entry 0. With weights 2, 1,
                // 1 the thresholds are [0.5, 0.25]: 0.2 gives entry 2, 0.4 entry 1, 0.7 entry 0,
                // so entries come up 25%, 25% and 50%.
                float tValue = UnityEngine.Random.Range(0f, 1f);
                int tSpecifiedIndex = 0;

                for (int i = this.idleProportionList.Length - 1; i >= 0; i--)
                {
                    if (tValue <= this.idleProportionList[i])
                    {
                        tSpecifiedIndex = i + 1;
                        break;
                    }
                }

                return this.animationDataDictionary[tSpecifiedIndex];
            }

            /// <summary>
            /// 有効なプロパティを保持しているか
            /// </summary>
            public bool HaveValidProperties()
            {
                return this.propertieses != null && this.propertieses.Length != 0;
            }

            /// <summary>
            /// アイドルアニメの判定値を計算する
            /// </summary>
            private void CalculateProportion()
            {
                float[] tPropotions = new float[this.propertieses.Length];
                float tTotal = 0f;

                for (int i = 0; i < this.propertieses.Length; i++)
                {
                    tPropotions[i] = this.propertieses[i].proportion;
                    tTotal += tPropotions[i];
                }

                // Threshold k holds the weight share of all entries after k, so there is one slot
                // fewer than entries. With a single entry the list is empty, and
                // AcquireIdleAnimationData always returns entry 0.
                this.idleProportionList = new float[this.propertieses.Length - 1];

                // Slots are filled from the end: with weights 2, 1, 1 (total 4), slot 1 gets 1/4 =
                // 0.25, then slot 0 adds 1/4 to give 0.5.
                for (int i = 1; i < this.propertieses.Length; i++)
                {
                    int tTargetIndex = this.idleProportionList.Length - i;
                    float tPreviousValue = (i == 1) ? 0.0f : this.idleProportionList[tTargetIndex + 1];

                    this.idleProportionList[tTargetIndex] = tPreviousValue + tPropotions[tTargetIndex + 1] / tTotal;
                }
            }

            /// <summary>
            /// アイドル アニメーションそれぞれに関わるプロパティ
            /// </summary>
            [Serializable]
            public class Properties
            {
                /// <summary>
                /// アニメーションキー
                /// </summary>
                public string key;

                /// <summary>
                /// アニメーション表示比率（定義値）
                /// </summary>
                public float proportion;
            }
        }
    }
}
