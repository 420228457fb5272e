/*
 * One reel column of a slot machine: a component that holds the icon objects stacked in that
 * column, tweens the whole column downward while spinning, and bounces it back to rest when told
 * to stop. Results arrive row by row through QueueIconOnRow and reach the icons only when
 * SetAllIconsFromTheQueue runs, which the spin tween's completion does. Awake sizes the queue from
 * the machine's row count, and Start records the resting Y that every stop bounce returns to.
 * StopSpinningReel cancels the spin, runs an overshoot-and-return bounce, then calls the delegate
 * registered with SetReelStopDelegate.
 */
using UnityEngine;
using UnityEngine.Serialization;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    [System.Serializable]
    public class ReelManager : BaseReelManager
    {
        /// <summary>
        /// Icon objects of this column, indexed from the top; the first Rows() entries receive
        /// queued results, and StopSpinningReel reads index 3 when Rows() is 3, so such a column
        /// needs at least four entries.
        /// </summary>
        [FormerlySerializedAs("verticalReelObjects")]
        [FormerlySerializedAs("slotReels")]
        public GameObject[] slotReels;

        /// <summary>
        /// Result codes waiting to be shown, one per visible row; Awake gives it Rows() slots, so a
        /// row outside 0 to Rows()-1 throws IndexOutOfRangeException.
        /// </summary>
        [SerializeField]
        protected int[] queueIconResult;
        /// <summary>
        /// World Y the spin tween moves the column toward; on completion the column is snapped
        /// exactly here.
        /// </summary>
        public float reelEndsPositionY = -5.86f;

        /// <summary>
        /// World Y captured in Start; each stop bounce ends here, so moving the reel after Start
        /// shifts where it comes to rest.
        /// </summary>
        protected float originalReelsPosition;

        /// <summary>
        /// While true, StartReelAnimation returns at once and the icons keep their current codes.
        /// </summary>
        public bool isReelLocked = false;
        
        /// <summary>
        /// Slot Id that would likely to appear in the reel when spinning 
        /// </summary>
        [Tooltip("Slot Id that would likely to appear in the reel when spinning")]
        public int[] randomSlotIconPool = new int[] { 101, 102, 103, 104, 202, 203, 204 };

        /// <summary>
        /// Random Icon that would appear in FreeSpin
        /// </summary>
        [Tooltip("Random Icon that would appear in FreeSpin")]
        public int[] randomFSIconPool = new int[] { 101, 102, 103, 104, 202, 203, 204 };

        /// <summary>
        /// Supplies the spin speed, the overshoot distance and ease of the stop bounce, and the
        /// debug logging switch.
        /// </summary>
        public ReelOptions reelOption = new ReelOptions();
        /// <summary>
        /// Holds one callback; each SetReelStopDelegate call replaces the previous one.
        /// </summary>
        private OnReelStopAction onReelStopAction;

        protected SlotMachineCore currentSlotMachine;
        protected GameAudioManager audioManager;
        protected SpinManager spinManager;

        protected virtual void Awake()
        {
            // If no SlotMachineCore is found, the queue is not resized and later Rows() calls
            // throw NullReferenceException.
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            spinManager = FindObjectOfType<SpinManager>();

            if (currentSlotMachine != null)
            {
                queueIconResult = new int[currentSlotMachine.Rows()];
            }
        }

        protected virtual void Start()
        {
            originalReelsPosition = this.transform.position.y;

            SetRandomIcons();

            audioManager = FindObjectOfType<GameAudioManager>();
        }

        /// <summary>
        /// Randomizes every entry of slotReels, visible rows included, so the reel shows codes
        /// before any result is queued.
        /// </summary>
        protected virtual void SetRandomIcons()
        {
            for (int i = 0; i < slotReels.Length; i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().RandomizeIcon();
            }
        }

        public void SetReelStopDelegate(OnReelStopAction delegateFunction)
        {
            onReelStopAction = delegateFunction;
        }

        public void SetIconOnRow(int row, int code)
        {
            slotReels[row].GetComponent<SlotIconManager>().Icon = code;
        }

        /// <summary>
        /// Only stores the code; the icon changes when SetAllIconsFromTheQueue runs.
        /// </summary>
        public void QueueIconOnRow(int row, int code)
        {
            queueIconResult[row] = code;
        }

        /// <summary>
        /// Loops over Rows(), not slotReels.Length, so entries past the visible rows keep their
        /// random codes.
        /// </summary>
        public virtual void SetAllIconsFromTheQueue()
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                this.SetIconOnRow(i, queueIconResult[i]);
            }
        }

        public SlotIconManager GetSlotIconManagerOnRow(int row)
        {
            return slotReels[row].GetComponent<SlotIconManager>();
        }

        public int GetQueuedIconResult(int row)
        {
            return queueIconResult[row];
        }

        /// <summary>
        /// Counts rows from the bottom: with 3 rows, row 0 reads slot 2 and row 2 reads slot 0.
        /// </summary>
        public int GetQueuedIconResultFromBottom(int row)
        {
            return queueIconResult[currentSlotMachine.Rows() - 1 - row];
        }

        /// <summary>
        /// Resets every icon and starts a looping downward tween; the label argument is not read
        /// here.
        /// </summary>
        public virtual void StartReelAnimation(string label = null)
        {
            if (isReelLocked)
            {
                return;
            }

            for (int i = 0; i < slotReels.Length; i++)
            {
                SlotIconManager iconManager = slotReels[i].GetComponent<SlotIconManager>();
                iconManager.StopAnimateIcon();
                iconManager.ResetPosition();

                //random the top symbol
                if (i > currentSlotMachine.Rows())
                {
                    // The test is strictly greater: with Rows() of 3, indices 0 to 3 keep their
                    // icons and only index 4 onward gets a random code.
                    iconManager.RandomizeIcon();
                }
            }


            float targetY = reelEndsPositionY;
            // setLoopClamp repeats the move from the start position, so the column keeps scrolling
            // over reelSpeed seconds per pass until StopSpinningReel cancels it.
            LTDescr reel = LeanTween.moveY(this.gameObject, targetY, reelOption.reelSpeed).setLoopClamp().setOnComplete(() =>
            {
                //DoSomething At the End of this loop
                if (reelOption.isDebug)
                {
                    Debug.Log("<color=green>DoSomething At the End of this loop</color>");
                }

                // Snaps to targetY while keeping x and z, then writes the queued results so the
                // final codes are in place before the stop bounce.
                Vector3 currentPosition = this.gameObject.transform.position;
                this.gameObject.transform.position = new Vector3(currentPosition.x, targetY, currentPosition.z);

                this.SetAllIconsFromTheQueue();

            });


        }

        /// <summary>
        /// With top icon 302 the bottom becomes 301, with 303 it becomes 302, and any other top
        /// code leaves the bottom unchanged.
        /// </summary>
        private void ProcessOffScreenFreeSpinStackedWild()
        {
            SlotIconManager bottomIconManager = slotReels[3].GetComponent<SlotIconManager>();
            SlotIconManager topIconManager = slotReels[0].GetComponent<SlotIconManager>();

            if (topIconManager.Icon == 302)
            {
                bottomIconManager.Icon = 301;
            }
            else if (topIconManager.Icon == 303)
            {
                bottomIconManager.Icon = 302;
            }
        }

        //delegate this when it has stopped
        public virtual void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            // Passing true runs the spin tween's completion callback, which snaps the column and
            // applies the queued results before the bounce starts.
            LeanTween.cancel(this.gameObject, true);

            if (currentSlotMachine.Rows() == 3)
            {
                ProcessOffScreenFreeSpinStackedWild();
            }

            // Highest icon weight among the visible rows, starting at 0, so weights of 2, 5 and 1
            // give 5 and zero or negative weights give 0; it picks the stop sound.
            int priority = 0;
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int currentIconWeight = slotReels[i].GetComponent<SlotIconManager>().GetIconWeight();
                if (currentIconWeight > priority)
                {
                    priority = currentIconWeight;
                }
            }

            // Overshoot target below rest: resting at 0 with overSpinDeltaY of 0.3 gives -0.3.
            float stopReelsPosition = this.originalReelsPosition - reelOption.overSpinDeltaY;

            //bounce effect, over and back
            LeanTween.moveY(this.gameObject, stopReelsPosition, 0.01f).setOnComplete(() =>
            {
                if (playStopReelSfx)
                {
                    SM_AudioManager.Instance.PlayStopReelSound(reelNumber, priority, isLastReel, isImmediately);
                }

                // The return to rest takes 0.1 seconds for an immediate stop and 0.25 otherwise.
                float animateTime = isImmediately ? 0.1f : 0.25f;
                LeanTween.moveY(this.gameObject, this.originalReelsPosition, animateTime).setEase(reelOption.overSpinEase).setOnComplete(() =>
                {
                    DelegateThisReelStop();

                    if (isLastReel)
                    {
                        Debug.Log("this is the last reel.");
                        // Only the reel flagged as last clears the spin flag, after its bounce
                        // ends and its delegate has run.
                        spinManager.inSpinning = false;
                    }
                });
            });
        }

        /// <summary>
        /// Return-to-rest duration: 0.1 seconds for an immediate stop, 0.25 otherwise.
        /// </summary>
        protected virtual float ImediatelyStopTime(bool isImmediate)
        {
            return isImmediate ? 0.1f : 0.25f;
        }

        /// <summary>
        /// Same two-step bounce as StopSpinningReel, with the overshoot target and sound priority
        /// taken as arguments instead of computed.
        /// </summary>
        protected virtual void StopReelEffect(float stopReelsPosition, bool playStopReelSfx, bool isLastReel, bool isImmediately, int reelNumber, int priority)
        {
            LeanTween.moveY(this.gameObject, stopReelsPosition, 0.01f).setOnComplete(() =>
            {
                if (playStopReelSfx)
                {
                    SM_AudioManager.Instance.PlayStopReelSound(reelNumber, priority, isLastReel, isImmediately);
                }

                float animateTime = isImmediately ? 0.1f : 0.25f;
                LeanTween.moveY(this.gameObject, this.originalReelsPosition, animateTime).setEase(reelOption.overSpinEase).setOnComplete(() =>
                {
                    DelegateThisReelStop();

                    if (isLastReel)
                    {
                        Debug.Log("this is the last reel.");
                        spinManager.inSpinning = false;
                    }
                });
            });
        }

        /// <summary>
        /// Does nothing when no delegate has been registered.
        /// </summary>
        protected virtual void DelegateThisReelStop()
        {
            if (onReelStopAction != null)
            {
                onReelStopAction();
            }
        }

        /// <summary>
        /// Only the visible rows animate; extra entries in slotReels are left alone.
        /// </summary>
        public override void StartFreeSpinsReelAnimation()
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().AnimateFreeSpinIcon();
            }
        }

        public override void StartBonusReelAnimation()
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().AnimateBonusIcon();
            }
        }
        
        public override void StartJackpotReelAnimation()
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                slotReels[i].GetComponent<SlotIconManager>().AnimateJackpotIcon();
            }
        }

        /// <summary>
        /// When the top icon's code is 301, every visible row plays the free-spin wild animation
        /// and the stacked-wild sound plays once.
        /// </summary>
        public void ShowBananaServerFreeSpinWild()
        {
            if (slotReels[0].GetComponent<SlotIconManager>().Icon == 301)
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    slotReels[i].GetComponent<SlotIconManager>().AnimateFreeSpinWildIcon();
                }

                PlayStackedWildSFX();
            }
        }

        /// <summary>
        /// Prefers the GameAudioManager found in Start and falls back to the SM_AudioManager
        /// singleton when none was found.
        /// </summary>
        private void PlayStackedWildSFX()
        {
            if (audioManager != null)
            {
                audioManager.MiscellaneousSfx(audioManager.clip.stackedWildSlotSfx);
            }
            else
            {
                SM_AudioManager.Instance.StackedWildSlotWinSfx();
            }
        }
        
        public delegate void OnReelStopAction();

        /// <summary>
        /// Empty here; subclasses override it to clear their own per-spin values.
        /// </summary>
        public virtual void ResetStats() { }
    }
}
