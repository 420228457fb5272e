/*
 * Plays the fish feature: a fish swims across one or more rows, changing direction on each pass,
 * with water splashes at both ends, a sound effect and a call into the spin manager to show the
 * wild object for that row. AnimateFish queues the chosen rows in a nested Fish helper, whose
 * coroutine calls FishMoveRight and FishMoveLeft in turn every 2 seconds. Each move first clears
 * the last pass's splashes and rotation tween, then sets the Y of the appear object and the
 * splashes for its row. Awake must run before any move because it looks up the audio and spin
 * managers.
 */
using DragonBones;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room4700FishAnimation : MonoBehaviour
    {
        public UnityArmatureComponent fishAlpha;
        public UnityArmatureComponent fish;

        public GameObject waterSplashLeft;
        public GameObject waterSplashRight;

        [SerializeField]
        private GameObject fishAppear;
        /// <summary>
        /// Y values the appear object may take. DefineRow compares against the first two exactly,
        /// so they must equal the values Fish queues (300 and 150).
        /// </summary>
        float fishAppearPosY1 = 300f;
        float fishAppearPosY2 = 150f;
        float fishAppearPosY3;


        /// <summary>
        /// Splash heights, paired in DefineRow with the three appear heights.
        /// </summary>
        float waterSplashPosY1 = 288f;
        float waterSplashPosY2 = 75f;
        float waterSplashPosY3 = -140f;

        /// <summary>
        /// Local X start and end points of a crossing: a rightward pass tweens from posLeft to
        /// posRight, and a leftward pass does the reverse.
        /// </summary>
        [SerializeField]
        float posLeft = -1200;
        [SerializeField]
        float posRight = 1200;

        /// <summary>
        /// LeanTween ids of the latest wobble rotation in each direction. 0 means none has started,
        /// so CleanWaterSplash skips the cancel.
        /// </summary>
        int tweenLeft = 0;
        int tweenRight = 0;

        private Room4700AudioManager audioManager;

        private Room4700SpinManager spinManager;

        [SerializeField]
        GameObject fishObject;

        void Awake()
        {
            audioManager = FindObjectOfType<Room4700AudioManager>();
            spinManager = FindObjectOfType<Room4700SpinManager>();

            // The tween ids are still 0 here, so this only hides both splashes before the first
            // pass.
            CleanWaterSplash();
        }

        private void Start()
        {
            fishAlpha.unityData.dataName = "fish_swimming_alpha";
            fish.unityData.dataName = "fish_swimming";
        }

        /// <summary>
        /// Returns how long the caller should wait: 2 seconds for one row, or 6 seconds when
        /// totalRow is above 1, which allows up to three passes spaced 2 seconds apart. Each true
        /// flag queues one pass, and passes run in list order.
        /// </summary>
        public float AnimateFish(int totalRow, bool row1, bool row2, bool row3)
        {
            float duration = 2f;
            // Each call gets a new helper with its own queue and direction, so every call starts
            // with a rightward pass.
            Fish fish = new Fish(this);

            if (totalRow > 1)
            {
                duration = 6f;
            }

            //fish appear 1
            this.fish.animation.Play("idle", -1);
            fishAlpha.animation.Play("idle", -1);

            List<bool> listRow = new List<bool> { row1, row2, row3 };
            listRow = Random.Range(0, 1) > 0 ? new List<bool> { row1, row2, row3 } : new List<bool> { row3, row2, row1 };

            // Index i selects Fish.positionIndex[i], so the first list entry maps to Y 300, the
            // second to 150 and the third to 0.
            for (int i = 0; i < listRow.Count; i++)
            {
                if (listRow[i])
                {
                    fish.Swim(i);
                }
            }

            StartCoroutine(fish.StartSwimming());

            return duration;
        }
        void SetFishPosition(float pos)
        {
            fishAppear.transform.localPosition = new Vector3(fishAppear.transform.localPosition.x, pos, fishAppear.transform.localPosition.z);
        }

        void SetWaterSplashPosY(float posY)
        {
            waterSplashLeft.transform.localPosition = new Vector3(waterSplashLeft.transform.localPosition.x, posY, waterSplashLeft.transform.localPosition.z);
            waterSplashRight.transform.localPosition = new Vector3(waterSplashRight.transform.localPosition.x, posY, waterSplashRight.transform.localPosition.z);
        }

        /// <summary>
        /// Maps an appear Y to a row index and moves both splashes to match: 300 gives row 2, 150
        /// gives row 1, and any other value, such as 0, gives row 0.
        /// </summary>
        int DefineRow(float pos)
        {
            if (pos == fishAppearPosY1)
            {
                SetWaterSplashPosY(waterSplashPosY1);
                return 2;
            }
            else if (pos == fishAppearPosY2)
            {
                SetWaterSplashPosY(waterSplashPosY2);
                return 1;
            }
            else
            {
                SetWaterSplashPosY(waterSplashPosY3);
                return 0;
            }
        }

        class Fish
        {
            List<float> swimPositionList = null;

            Room4700FishAnimation fishAnim;
            bool isLeft = true;

            /// <summary>
            /// Y for each queue index; Swim expects an index from 0 to 2.
            /// </summary>
            float[] positionIndex = new float[] { 300f, 150f, 0f };

            public Fish(Room4700FishAnimation fish)
            {
                fishAnim = fish;
                swimPositionList = new List<float>();
            }

            public void Swim(int row)
            {
                swimPositionList.Add(positionIndex[row]);
            }

            /// <summary>
            /// Runs one pass per queued Y. It starts rightward and flips direction each time, with
            /// 2 seconds between starts to match the 2 second move tween. An empty queue ends at
            /// once.
            /// </summary>
            public IEnumerator StartSwimming()
            {
                foreach(float pos in swimPositionList)
                {
                    if (isLeft)
                    {
                        fishAnim.FishMoveRight(pos);
                    }
                    else
                    {
                        fishAnim.FishMoveLeft(pos);
                    }

                    isLeft = !isLeft;
                    yield return new WaitForSeconds(2f);
                }
            }
        }

        /// <summary>
        /// Rightward pass: the left splash shows on entry and the right splash 1.8 seconds later,
        /// just before the 2 second move ends. PlayWildAppearObject gets false here and true from
        /// FishMoveLeft.
        /// </summary>
        void FishMoveRight(float posY)
        {
            CleanWaterSplash();
            SetFishPosition(posY);
            waterSplashLeft.SetActive(true);

            int row = DefineRow(posY);
            StartCoroutine(spinManager.PlayWildAppearObject(row, false));

            //set fish each new fish swim
            fishObject.transform.localRotation = new Quaternion(0, 0, 0, fishObject.transform.localRotation.w);
            fishObject.transform.localPosition = new Vector3(posLeft, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z);

            LeanTween.moveLocal(fishObject, new Vector3(posRight, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z), 2f);

            audioManager.PlaySfx(audioManager.splash1);

            // The ping-pong wobble loops until CleanWaterSplash cancels it at the start of the
            // next pass, which is why its id is kept.
            tweenRight = LeanTween.rotateZ(fishObject, -30f, 0.2f).setLoopPingPong().id;
            LeanTween.delayedCall(gameObject, 1.8f, () =>
            {
                waterSplashRight.SetActive(true);
            });
        }

        /// <summary>
        /// Mirror of FishMoveRight: starts at posRight with a flipped rotation, plays the second
        /// splash sound and wobbles to -70 degrees instead of -30.
        /// </summary>
        void FishMoveLeft(float posY)
        {
            CleanWaterSplash();
            SetFishPosition(posY);

            int row = DefineRow(posY);
            StartCoroutine(spinManager.PlayWildAppearObject(row, true));

            waterSplashRight.SetActive(true);
            //set fish each new fish swim
            fishObject.transform.localRotation = new Quaternion(0, 180, -30, fishObject.transform.localRotation.w);
            fishObject.transform.localPosition = new Vector3(posRight, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z);

            LeanTween.moveLocal(fishObject, new Vector3(posLeft, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z), 2f);

            audioManager.PlaySfx(audioManager.splash2);

            tweenLeft = LeanTween.rotateZ(fishObject, -70f, 0.2f).setLoopPingPong().id;
            LeanTween.delayedCall(gameObject, 1.8f, () =>
            {
                waterSplashLeft.SetActive(true);
            });
        }

        /// <summary>
        /// Reset run before each pass: stops both wobble tweens and hides both splashes.
        /// </summary>
        void CleanWaterSplash()
        {
            if (tweenLeft != 0)
            {
                LeanTween.cancel(tweenLeft);
            }

            if (tweenRight != 0)
            {
                LeanTween.cancel(tweenRight);
            }

            waterSplashLeft.SetActive(false);
            waterSplashRight.SetActive(false);
        }
    }
}
