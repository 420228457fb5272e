/*
 * Drives a TouchInputCaster with simulated touches at a fixed interval. Awake binds the caster to
 * the transforms of the configured cast points, builds a cumulative probability table from their
 * strengths, and schedules StartPreCast after initDelay seconds. Once StartPreCast has called
 * Setup on the caster, Update fires a touch every castInterval seconds. Each touch goes either
 * through the caster's default Execute or to a point drawn at random by weight.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// タッチエフェクトが必要な場合に使用するエフェクトクラス
    /// </summary>
    public class FakeInput : MonoBehaviour
    {
        /// <summary>
        /// タッチに関わるキャスター
        /// </summary>
        [SerializeField] private TouchInputCaster touchInputCaster;

        /// <summary>
        /// 仮想 touch の発生するインターバル
        /// </summary>
        [SerializeField] private float castInterval;

        /// <summary>
        /// サイン表示位置のランダム化
        /// </summary>
        [SerializeField] private bool randomize = false;

        /// <summary>
        /// 仮想サイン表示位置のデータ群
        /// </summary>
        [SerializeField] private CastPointProperties[] castPointReferences;

        /// <summary>
        /// ランダムキャスターの強度配列
        /// </summary>
        private float[] randomCasterStrengthList;

        /// <summary>
        /// インターバル計測
        /// </summary>
        private float intervalCounter;

        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        private bool inited;

        /// <summary>
        /// 初期化までの遅延
        /// </summary>
        [SerializeField] private float initDelay = 2.0f;

        private void Awake()
        {
            this.Init();

            // Invoke calls the method by name, so renaming StartPreCast breaks the delayed start
            // without any compile error. Cancelling first leaves a single pending call.
            this.CancelInvoke("StartPreCast");
            this.Invoke("StartPreCast", this.initDelay);
        }

        private void Init()
        {
            // 初期化
            var tBindTransforms = new Transform[castPointReferences.Length];

            for (int i = 0; i < tBindTransforms.Length; i++)
            {
                tBindTransforms[i] = castPointReferences[i].castPointReference.transform;
            }

            touchInputCaster.bindedTransforms = tBindTransforms;

            var tProbabilityList = new float[castPointReferences.Length];
            float tTotal = 0;

            for (int i = 0; i < castPointReferences.Length; i++)
            {
                tProbabilityList[i] = castPointReferences[i].probabilityStrength;

                tTotal += tProbabilityList[i];
            }

            // Expects at least one cast point. The table has one slot fewer than there are points,
            // and slot k holds the share of total strength that belongs to points k+1 through the
            // last. Example: strengths 1, 2, 1 (total 4) give slot 1 = 0.25 and slot 0 = 0.25 +
            // 0.5 = 0.75. Point 0 has no slot and serves as the fallback.
            this.randomCasterStrengthList = new float[castPointReferences.Length - 1];

            for (int i = 1; i < castPointReferences.Length; i++)
            {
                int tTargetIndex = this.randomCasterStrengthList.Length - i;
                // The table is filled from the end backwards, so each slot can add its point's
                // share to the sum already stored one slot later.
                float tPreviousValue = ((i == 1) ? 0.0f : this.randomCasterStrengthList[tTargetIndex + 1]);

                this.randomCasterStrengthList[tTargetIndex] = tPreviousValue + tProbabilityList[tTargetIndex + 1] / tTotal;
            }
        }

        private void StartPreCast()
        {
            // Guards against a second setup if StartPreCast is invoked again.
            if (inited)
            {
                return;
            }

            touchInputCaster.Setup();
            this.intervalCounter = 0;

            inited = true;
        }

        private void Update()
        {
            if (!inited)
            {
                return;
            }

            this.intervalCounter += Time.deltaTime;

            if (this.intervalCounter >= castInterval)
            {
                // The counter is reset to zero rather than reduced by castInterval, so any time
                // beyond the interval is dropped.
                this.intervalCounter = 0;

                if (randomize)
                {
                    touchInputCaster.Execute(this.GetRandomedIndex());
                }
                else
                {
                    touchInputCaster.Execute();
                }
            }
        }

        /// <summary>
        /// 乱数化された値を取得
        /// </summary>
        /// <returns>The random caster strength list.</returns>
        private int GetRandomedIndex()
        {
            float tValue = UnityEngine.Random.Range(0f, 1f);
            int tSpecifiedIndex = 0;

            // Scans from the last slot down and picks the first slot whose cumulative value covers
            // the draw. With the table 0.75, 0.25, a draw of 0.2 gives point 2, 0.6 gives point 1,
            // and 0.9 falls through to point 0, which matches weights 1:2:1. With one cast point
            // the table is empty and point 0 is always chosen.
            for (int i = this.randomCasterStrengthList.Length - 1; i >= 0; i--)
            {
                if (tValue <= this.randomCasterStrengthList[i])
                {
                    tSpecifiedIndex = i + 1;
                    break;
                }
            }

            return tSpecifiedIndex;
        }

        /// <summary>
        /// 仮想サイン表示位置プロパティクラス
        /// </summary>
        [Serializable]
        public class CastPointProperties
        {
            /// <summary>
            /// 仮想サイン表示位置のオブジェクト
            /// </summary>
            public GameObject castPointReference;

            /// <summary>
            /// サイン表示位置の決定強度
            /// </summary>
            public float probabilityStrength = 1f;
        }
    }
}
