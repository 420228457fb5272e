/*
 * Plays the slot room's dragon wild feature and its transition effect. PlayWildEffect picks a
 * random side, maps each flagged reel cell to a pooled wild symbol, and starts a coroutine that
 * flies the side dragon out, shows the wild dragon and starts the timer. FixedUpdate then advances
 * that timer. Until stopWildTime it keeps active symbols on reference points, then it launches the
 * coin-drop coroutine once, and after animationDuration it calls Reset. The pattern field, drawn
 * at random, is shared by all of these to choose side, mirroring and reference set.
 * SetWildReferencePosition fills both reference sets, one with the dragon unmirrored and one
 * mirrored.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
     
    public class Room2000DragonEffect : MonoBehaviour
    {
        /// <summary>
        /// Cloned once per entry of wildPositionReference1 in Start to build the wild symbol pool.
        /// </summary>
        public GameObject symbolPrefab;
        public GameObject wildDragon;
        public Room2000FlyingDragonController leftDragon;
        public Room2000FlyingDragonController rightDragon;
        public ParticleSystem leftParticle;
        public ParticleSystem rightParticle;

        /// <summary>
        /// Points the wild symbols follow while the dragon carries them: set 1 when pattern is 0
        /// (dragon unmirrored), set 2 when pattern is 1 (mirrored). FixedUpdate indexes set 2 by
        /// pool index, so it needs at least as many entries as set 1.
        /// </summary>
        public GameObject[] wildPositionReference1;
        public GameObject[] wildPositionReference2;

        public bool[] boolArray;

        /// <summary>
        /// True from when the wild dragon appears until Reset; gates the timer in FixedUpdate.
        /// </summary>
        bool isAnimating = false;
        /// <summary>
        /// Ensures PlayDropAnimation starts only once per run.
        /// </summary>
        bool hasDropWild = false;

        float wildDragonScale = 0;
        /// <summary>
        /// Times in seconds, derived in Awake from frame numbers at 30 fps.
        /// </summary>
        float stopWildTime = 0;
        float wildDragonExitTime = 0;
        float animationDuration = 0;
        float dropCoinAnimationDelayTime = 0;
        public float wildScale = 15;
        float timer = 0;

        /// <summary>
        /// Either 0 or 1, drawn again by PlayTransitionEffect and PlayWildEffect. 0 selects the
        /// right flying dragon, the unmirrored wild dragon and wildPositionReference1; 1 selects
        /// the left dragon, the mirrored wild dragon and set 2.
        /// </summary>
        int pattern = 0;

        Coroutine dropCoinCo;

        GameObject[] wildSymbol;
        /// <summary>
        /// Same objects as wildSymbol, indexed by reel and row as passed to PlayWildEffect, so
        /// DisableEffectOnReel can hide a single reel.
        /// </summary>
        GameObject[][] wildSymbolInReel;

        Room2000AudioManager audioManager;

        public static Room2000DragonEffect GetInstance()
        {
            // Searches the scene on every call instead of caching, and returns null if no instance
            // exists.
            return FindObjectOfType<Room2000DragonEffect>();
        }

        void Awake()
        {
            transform.localPosition = Vector3.zero;

            leftParticle.gameObject.SetActive(false);
            rightParticle.gameObject.SetActive(false);

            // Kept so PlayWildEffect can mirror the dragon by the sign of x while using this y
            // value on all axes.
            wildDragonScale = wildDragon.transform.localScale.y;
            wildDragon.transform.Find("head_jnt").localPosition += new Vector3(0, -1, 0);
            wildDragon.SetActive(false);

            float frameRate = 30;

            // Worked numbers: symbols stop following after 324/30 = 10.8 s, the dragon exits at
            // 359/30 ≈ 11.97 s and the run lasts 395/30 ≈ 13.17 s, so the coin drop waits 35/30 ≈
            // 1.17 s after the stop.
            stopWildTime = 324 / frameRate;
            wildDragonExitTime = 359 / frameRate;
            animationDuration = 395 / frameRate;
            dropCoinAnimationDelayTime = wildDragonExitTime - stopWildTime;
        }

        void Start()
        {
            audioManager = FindObjectOfType<Room2000AudioManager>();
            GameObject symbolObject = FindObjectOfType<SymbolManager>().GetSymbolObject();

            wildSymbol = new GameObject[wildPositionReference1.Length];

            for (int i = 0; i < wildPositionReference1.Length; i++)
            {
                wildSymbol[i] = Instantiate(symbolPrefab);
                wildSymbol[i].name = "WildSymbol" + i.ToString("00");

                wildSymbol[i].transform.SetParent(symbolObject.transform, false);
                wildSymbol[i].transform.SetParent(gameObject.transform, true);

                // Scale, rotation and local position are all overwritten here. The clone is then
                // parked at y −1000, inactive, until PlayWildEffect uses it.
                wildSymbol[i].transform.localScale = new Vector3(wildScale, wildScale, wildScale);
                wildSymbol[i].transform.localRotation = Quaternion.identity;
                wildSymbol[i].transform.localPosition = new Vector3(0, -1000, 0);
                wildSymbol[i].SetActive(false);
            }

            Reset();
        }

        void FixedUpdate()
        {
            if (isAnimating)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the timer
                // advances by one step per physics tick.
                timer += Time.deltaTime;

                // Phases by elapsed time: after animationDuration, Reset ends the run; after
                // stopWildTime, the drop starts once; before that, active symbols track the
                // references.
                if (timer > animationDuration)
                {
                    Reset();
                }
                else if (timer > stopWildTime)
                {
                    if (!hasDropWild)
                    {
                        dropCoinCo = StartCoroutine(PlayDropAnimation());
                        hasDropWild = true;
                    }
                }
                else
                {
                    for (int i = 0; i < wildSymbol.Length; i++)
                    {
                        if (wildSymbol[i].activeSelf)
                        {
                            // Requires the chosen reference array to have an entry at index i.
                            Vector3 wildPosition = (pattern == 0 ? wildPositionReference1 : wildPositionReference2)[i].transform.position;
                            wildSymbol[i].transform.position = wildPosition;
                        }
                    }
                }
            }
        }

        public void SetWildReferencePosition()
        {
            // World position and dragon scale are saved here and restored at the end, so the work
            // runs from a zeroed local position without leaving the object moved.
            Vector3 tempPos = gameObject.transform.position;
            Vector3 tempScale = wildDragon.transform.localScale;

            gameObject.transform.localPosition = Vector3.zero;
            // Positive x scale matches pattern 0 and therefore set 1.
            wildDragon.transform.localScale = new Vector3(Mathf.Abs(tempScale.x), tempScale.y, tempScale.z);

            for (int i = 0; i < wildPositionReference1.Length; i++)
            {
                wildPositionReference1[i].GetComponent<RepositionObject>().RepositionNow();
                // Each reference is nudged 0.0001 further in z by its index (index 3 gets 0.0003),
                // so symbols placed there never share a depth.
                wildPositionReference1[i].transform.localPosition += new Vector3(0, 0, 0.0001f * i);
            }

            wildDragon.transform.localScale = new Vector3(-Mathf.Abs(tempScale.x), tempScale.y, tempScale.z);

            for (int i = 0; i < wildPositionReference2.Length; i++)
            {
                wildPositionReference2[i].GetComponent<RepositionObject>().RepositionNow();
                wildPositionReference2[i].transform.localPosition += new Vector3(0, 0, 0.0001f * i);
            }

            gameObject.transform.position = tempPos;
            wildDragon.transform.localScale = tempScale;
        }

        public void PlayTransitionEffect()
        {
            leftParticle.gameObject.SetActive(false);
            rightParticle.gameObject.SetActive(false);

            // Random.Range with int arguments excludes the max, so this gives 0 or 1.
            pattern = Random.Range(0, 2);

            StartCoroutine(PlayTransitionEnumerator());
        }

        IEnumerator PlayTransitionEnumerator()
        {
            rightParticle.gameObject.SetActive(true);
            rightParticle.Play();

            leftParticle.gameObject.SetActive(true);
            leftParticle.Play();

            // Pattern 0 transforms the right dragon and flies the left one out; pattern 1 does the
            // reverse.
            Room2000FlyingDragonController activeDragon = pattern == 0 ? rightDragon : leftDragon;
            Room2000FlyingDragonController deactiveDragon = pattern == 0 ? leftDragon : rightDragon;

            activeDragon.PlayAnimation(Room2000FlyingDragonController.FlyingDragonAnimation.Transition);
            deactiveDragon.PlayAnimation(Room2000FlyingDragonController.FlyingDragonAnimation.FlyOut);

            // Both dragons fly back in after a fixed 10 s, whatever times PlayAnimation returned.
            yield return new WaitForSeconds(10);

            leftDragon.PlayAnimation(Room2000FlyingDragonController.FlyingDragonAnimation.FlyIn);
            rightDragon.PlayAnimation(Room2000FlyingDragonController.FlyingDragonAnimation.FlyIn);
        }

        public void PlayWildEffect(bool[][] wild)
        {
            // Hides the whole pool. Reset ends any timer run, and the previous coin-drop coroutine
            // is stopped so the new run starts from a clear state.
            for (int i = 0; i < wildSymbol.Length; i++)
            {
                wildSymbol[i].SetActive(false);
            }

            Reset();

            if (dropCoinCo != null)
            {
                StopCoroutine(dropCoinCo);
            }

            pattern = Random.Range(0, 2);
            wildDragon.transform.localScale = new Vector3((pattern == 0 ? 1 : -1) * wildDragonScale, wildDragonScale, wildDragonScale);

            wildSymbolInReel = new GameObject[wild.Length][];

            for (int reelIndex = 0; reelIndex < wild.Length; reelIndex++)
            {
                wildSymbolInReel[reelIndex] = new GameObject[wild[reelIndex].Length];

                for (int iconIndex = 0; iconIndex < wild[reelIndex].Length; iconIndex++)
                {
                    // Each reel takes a block of four pool slots, in reverse reel order for
                    // pattern 1, and even reels count rows in reverse so the order snakes. With
                    // five reels of four rows: pattern 0, reel 0 row 0 → 3 and reel 1 row 0 → 4;
                    // pattern 1, reel 0 row 0 → 4·4+3 = 19. The pool needs reels × 4 slots, and
                    // rows past four would spill into the next block.
                    int symbolIndex = (pattern == 0 ? reelIndex : wild.Length - reelIndex - 1) * 4 + ((reelIndex % 2) == 0 ? (wild[reelIndex].Length - iconIndex - 1) : iconIndex);

                    wildSymbol[symbolIndex].SetActive(wild[reelIndex][iconIndex]);
                    // Parked at y 1000 until FixedUpdate moves it onto its reference point.
                    wildSymbol[symbolIndex].transform.localPosition = new Vector3(0, 1000, 0);

                    wildSymbolInReel[reelIndex][iconIndex] = wildSymbol[symbolIndex];
                }
            }

            leftParticle.gameObject.SetActive(false);
            rightParticle.gameObject.SetActive(false);

            StartCoroutine(PlayWildEffectEnumerator());
        }

        IEnumerator PlayWildEffectEnumerator()
        {
            ParticleSystem ps = pattern == 0 ? rightParticle : leftParticle;
            ps.gameObject.SetActive(true);
            ps.Play();

            Room2000FlyingDragonController activeDragon = pattern == 0 ? rightDragon : leftDragon;

            // Waits the returned FlyOut time plus one second: 75/20 + 2 = 5.75 s, so 6.75 s.
            yield return new WaitForSeconds(1 + activeDragon.PlayAnimation(Room2000FlyingDragonController.FlyingDragonAnimation.FlyOut));


            wildDragon.SetActive(true);
            // Starts the FixedUpdate timer; Reset hides the dragon about 13.17 s later.
            isAnimating = true;

            audioManager.PlaySfx(audioManager.dragon_Enter_Sfx);

            yield return new WaitForSeconds(wildDragonExitTime);
            audioManager.PlaySfx(audioManager.dragon_Exit_Sfx);

            // (13.17 − 11.97) + 1 ≈ 2.2 s, so the return sound plays about 1 s after FixedUpdate's
            // Reset.
            yield return new WaitForSeconds(animationDuration - wildDragonExitTime + 1);
            audioManager.PlaySfx(audioManager.dragon_Return_Sfx);

            (pattern == 0 ? rightDragon : leftDragon).PlayAnimation(Room2000FlyingDragonController.FlyingDragonAnimation.FlyIn);
            ps.gameObject.SetActive(false);
        }

        public float GetWildDragonAnimationTime()
        {
            // FlyOut 5.75 s + FlyIn 4.85 s + 13.17 s + 2 s ≈ 25.77 s.
            return Room2000FlyingDragonController.GetAnimationTime(Room2000FlyingDragonController.FlyingDragonAnimation.FlyOut)
                 + Room2000FlyingDragonController.GetAnimationTime(Room2000FlyingDragonController.FlyingDragonAnimation.FlyIn)
                 + animationDuration + 2;
        }

        public void DisableEffectOnReel(int reelIndex)
        {
            // Null until PlayWildEffect first runs. reelIndex must fall within the reel count of
            // the last call.
            if (wildSymbolInReel != null)
            {
                for (int iconIndex = 0; iconIndex < wildSymbolInReel[reelIndex].Length; iconIndex++)
                {
                    wildSymbolInReel[reelIndex][iconIndex].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Leaves the wild symbols as they are; they stay visible until PlayWildEffect or
        /// DisableEffectOnReel hides them.
        /// </summary>
        void Reset()
        {
            wildDragon.SetActive(false);
            isAnimating = false;
            hasDropWild = false;
            timer = 0;
        }

        IEnumerator PlayDropAnimation()
        {
            // The coroutine starts once the timer passes stopWildTime, so this delay places the
            // first drop near wildDragonExitTime.
            yield return new WaitForSeconds(dropCoinAnimationDelayTime);

            // Walks the pool from last to first. The 0.0375 s wait also applies to inactive slots,
            // so spacing follows pool order: 20 slots take 0.75 s.
            for (int i = wildSymbol.Length - 1; i >= 0; i--)
            {
                if (wildSymbol[i].activeSelf)
                {
                    wildSymbol[i].GetComponent<Animator>().Play("DropCoin");
                    audioManager.PlaySfx(audioManager.dragon_Wild_Landing_Sfx);
                    wildSymbol[i].transform.Find("Frame").localPosition = new Vector3(0, 0, 26);
                }

                yield return new WaitForSeconds(0.0375f);
            }
        }
    }
}
