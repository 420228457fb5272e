/*
 * Shows a tiered win popout. The caller passes a win ratio and an amount, and the panel picks the
 * highest configured tier whose trigger ratio the win reaches. It then counts the amount up on a
 * slider and fires that tier's events and audio. Setup picks the tier and starts the slider, and
 * activation fires the tier events and enables the collect buttons. The presentation ends once,
 * either when the slider finishes or when a collect button is pressed: the ended events fire, the
 * ended audio may replace the main sound, and the selected list is emptied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class ParallelBigWinDragonBone : PopOutPanel
    {
        /// <summary>
        /// Index into bigWinPropertieses of the tier being shown. A value of -1 means none, and
        /// then ExecuteActive and StartBigWin do nothing.
        /// </summary>
        int currentBigWinIndex = -1;

        [Header("BigWin Properties and Events")]
        [SerializeField]
        private bool showLog;
        /// <summary>
        /// Must be ordered by ascending trigger ratio, because IdentifyBigWin scans from the end
        /// and takes the first entry that the ratio reaches.
        /// </summary>
        [SerializeField]
        private BigWinProperties[] bigWinPropertieses;
        [SerializeField]
		public TriggerEvent triggerEvent;

        [Header("UI and Button")]
        [SerializeField]
        UITextNumberSlider winAmountSlider;
        [SerializeField]
        private Button collectButton;
        [SerializeField]
        private Button[] optionalCollectButtons;

		[Header ("Audio")]
		[SerializeField]
		private SlotMachineAudioController audioController;

        float winRatio;
        long winAmount;
        /// <summary>
        /// Holds at most one entry, the tier picked in setup. EndPresentation swaps in an empty
        /// list, which DoHide and StartPresentation use to tell whether a presentation is still
        /// live.
        /// </summary>
        List<SelectedBigWin> selectedBigWinList;
        float totalSlideDuration;
        /// <summary>
        /// Guards EndPresentation so the slider callback and a collect click cannot both run the
        /// ending. It is cleared on each activation.
        /// </summary>
        bool presentationEnded;

        Coroutine delayAudioCoroutine;
        /// <summary>
        /// Time.time when the tier audio started, used to measure how far through the stay duration
        /// a skip happened.
        /// </summary>
        float propertiesExecuteStartTime;

        void Awake()
        {
            selectedBigWinList = new List<SelectedBigWin>();
            ButtonAddListener();

            // Check audio key and configuration
            for(int i = 0; i < bigWinPropertieses.Length; i++)
            {
                // An empty start or ended key is only logged, not rejected, so a misconfigured
                // tier still presents without that sound.
                if(bigWinPropertieses[i].GetConfiguration().audioKey == "" || bigWinPropertieses[i].GetConfiguration().endedAudioKey == "")
                {
                    Debug.LogError("Do not FORGET to setup audio key for " + bigWinPropertieses[i].GetBigWinType() + " in BigWinProperties -> Configuration");
                }
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // The caller must pass the ratio as a boxed float at index 0 and the amount as a boxed
            // long at index 1, because any other type makes these casts throw.
            winRatio = (float)parameters[0];
            winAmount = (long)parameters[1];

            if(IdentifyBigWin(winRatio))
            {
                selectedBigWinList.Clear();
                selectedBigWinList.Add(new SelectedBigWin(bigWinPropertieses[currentBigWinIndex], currentBigWinIndex, winAmount));

                // The slider runs for exactly the tier's stay duration, so the count-up reaching
                // the amount is what ends the presentation when nobody skips.
                totalSlideDuration = 0f;
                totalSlideDuration += selectedBigWinList[0].bigWinProperties.GetStayDuration();

                // Resets the shown number to zero so the count-up starts from it.
                winAmountSlider.SetTextComponentValue(0.ToString());
                StartSlideNumber();

                if(showLog)
                    Debug.Log("Present Big win type => " + selectedBigWinList[0].bigWinProperties.GetBigWinType());

            }
            else
            {
                // No tier matched, so the panel hides itself instead of showing.
                Hide();
                if(showLog)
                    Debug.Log("The Ratio does not match any condition, no big win will present ... ");
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
            presentationEnded = false;

            if(currentBigWinIndex != -1)
            {
                StartBigWin();
            }
        }

        protected override void DoHide()
        {
            base.DoHide();
            // Clearing the index stops a later StartBigWin call from replaying the old tier before
            // the next setup picks one.
            currentBigWinIndex = -1;

			// The list is empty once EndPresentation has run, so the main tier sound is only
			// stopped here when the panel hides mid-presentation.
			if(selectedBigWinList.Count > 0)
			{
				string audioKeytoStop = selectedBigWinList[0].bigWinProperties.GetConfiguration().audioKey;
				audioController.StopAudio(audioKeytoStop);	
			}
        }

        /// <summary>
        /// Public member function
        /// </summary>
        public void StartBigWin()
        {
            if (currentBigWinIndex != -1)
            {
                StartPresentation();
            }
        }

        public void StartSlideNumber()
        {
            winAmountSlider.SlideDuration = totalSlideDuration;
            // The completion callback ignores the final value and just ends the presentation.
            winAmountSlider.SlideNumber(winAmount, delegate (long x) { EndPresentation(); });
        }

        public void NotifyPresentationCompleted()
        {
            Hide();        
        }

        /// <summary>
        /// Returns the trigger ratio of the first entry with the given type, or 0 with a logged
        /// error when no entry has that type.
        /// </summary>
        public float GetWinTriggerRatio(BigWinType targetType)
        {
            for(int i = 0; i < bigWinPropertieses.Length; i++)
            {
                if(bigWinPropertieses[i].GetBigWinType() == targetType)
                {
                    return bigWinPropertieses[i].GetTriggerRatio();
                }
            }

            Debug.LogError("Returning default value for big win popout");
            return 0f;
        }

        /// <summary>
        /// Member function
        /// </summary>

        private void StartPresentation()
        {
            // Count is 1 only between setup and the end of the presentation, so activating after
            // it ended fires nothing.
            if(selectedBigWinList.Count == 1)
            {
                ActiveBigWinTriggerEvents(selectedBigWinList[0].bigWinProperties);
                ButtonActiveInteraction();
            }
        }

        private void EndPresentation()
        {
            if(presentationEnded)
                return;
            
            presentationEnded = true;
            // Jumps the slider to its final value, which matters when the ending comes from a
            // collect click rather than from the slider finishing.
            winAmountSlider.SkipSlide();
            ButtonDeactiveInteraction();

            triggerEvent.onPresentEnded.Invoke();
            // Tier-specific ended events follow the general one. The list is then replaced so
            // later calls see no selected tier.
            ActiveBigWinEndedTriggerEvents(selectedBigWinList[0].bigWinProperties);
            selectedBigWinList = new List<SelectedBigWin>();
        }

        private void ActiveBigWinTriggerEvents(BigWinProperties targetBigWinProp)
        {
            switch(targetBigWinProp.GetBigWinType())
            {
                case BigWinType.BigWin: 
					triggerEvent.onBigWinFired.Invoke(); break;
                case BigWinType.MegaWin: 
					triggerEvent.onMegaWinFired.Invoke(); break;
                case BigWinType.SuperWin: 
					triggerEvent.onSuperWinFired.Invoke(); break;
                case BigWinType.UltraWin: 
					triggerEvent.onUltraWinFired.Invoke(); break;
            }

			PlayBigwinAudio(targetBigWinProp);
            // Marks the start of the tier presentation, against which the skip ratio is later
            // measured.
            propertiesExecuteStartTime = Time.time;
        }

        private void ActiveBigWinEndedTriggerEvents(BigWinProperties targetBigWinProp)
        {
            switch(targetBigWinProp.GetBigWinType())
            {
                case BigWinType.BigWin: 
					triggerEvent.onPresentEnded_BigWin.Invoke(); break;
                case BigWinType.MegaWin: 
					triggerEvent.onPresentEnded_MegaWin.Invoke(); break;
                case BigWinType.SuperWin: 
					triggerEvent.onPresentEnded_SuperWin.Invoke(); break;
                case BigWinType.UltraWin: 
					triggerEvent.onPresentEnded_UltraWin.Invoke(); break;
            }

            PlayBigWinEndedAudio(targetBigWinProp);
        }

        private void PlayBigWinEndedAudio(BigWinProperties targetBigWinProp)
        {
            string audioKeytoStop = targetBigWinProp.GetConfiguration().audioKey;
            string audioKey = targetBigWinProp.GetConfiguration().endedAudioKey;
            float delayDuration = targetBigWinProp.GetConfiguration().endedAudioDelayDuration;

            // Cancels any pending delayed start sound so it cannot play after the presentation
            // ended. This happens even when the ended sound is not played.
            if(delayAudioCoroutine != null)
                StopCoroutine(delayAudioCoroutine);

            if(targetBigWinProp.GetConfiguration() == null)
                return;

            // Compares the elapsed fraction of the stay duration with the skip threshold. With a
            // 10 s stay and a 0.8 threshold, a skip at 3 s gives 0.3, so the main sound stops and
            // the ended sound plays. A natural end at 10 s gives 1.0, so the main sound runs on. A
            // zero stay duration makes the fraction infinite or NaN, so the ended sound never
            // plays.
            if((Time.time - propertiesExecuteStartTime)/ targetBigWinProp.GetStayDuration() < targetBigWinProp.GetConfiguration().skipThresholdRatio)
            {
                audioController.StopAudio(audioKeytoStop);

                // A zero delay plays at once. Any other value waits that many seconds in a
                // coroutine that the next audio call can cancel.
                if(delayDuration != 0f)
                {
                    delayAudioCoroutine = StartCoroutine(DelayPlayAudio(delayDuration, audioKey));
                }
                else
                {
                    PlayAudio(audioKey);
                }
            }
        }

        private void PlayBigwinAudio(BigWinProperties targetBigWinProp)
        {
            string audioKey = targetBigWinProp.GetConfiguration().audioKey;
            float delayDuration = targetBigWinProp.GetConfiguration().audioDelayDuration;

            // Only one delayed sound is tracked, so the previous one is stopped before a new one
            // starts.
            if(delayAudioCoroutine != null)
                StopCoroutine(delayAudioCoroutine);

            if(targetBigWinProp.GetConfiguration() == null)
                return;

            if(delayDuration != 0f)
            {
                delayAudioCoroutine = StartCoroutine(DelayPlayAudio(delayDuration, audioKey));
            }
            else
            {
                PlayAudio(audioKey);
            }
        }

		/// <summary>
		/// The optional key is stopped after the new sound starts. An empty key skips the stop.
		/// </summary>
		void PlayAudio(string audioKey, string keytoStop = "")
		{
			audioController.PlayAudio (audioKey);
            if(showLog)
                Debug.Log("Bw audio playing: " + audioKey);
            if(keytoStop != "")
                audioController.StopAudio(keytoStop);
		}

        IEnumerator DelayPlayAudio(float delayDuration, string audioKey, string keyToStop = "")
        {
            yield return new WaitForSeconds(delayDuration);
            PlayAudio(audioKey, keyToStop);
        }
        
        /// <summary>
        /// Called once from Awake, so every collect button stays wired to the same skip handler for
        /// the panel's lifetime.
        /// </summary>
        private void ButtonAddListener()
        {
            if(collectButton != null)
            {
                collectButton.onClick.AddListener(SkipButtonClicked);
            }

            if(optionalCollectButtons != null)
            {
                for(int i = 0; i < optionalCollectButtons.Length; i++)
                {
                    optionalCollectButtons[i].onClick.AddListener(SkipButtonClicked);
                }
            }
        }

        /// <summary>
        /// Ends the presentation before firing the skip event, so the ended events reach listeners
        /// first.
        /// </summary>
        private void SkipButtonClicked()
        {
            CancelInvoke("CheckNextBigWin");
            EndPresentation();
            triggerEvent.onSkipButtonClicked.Invoke();
        }

        private void ButtonActiveInteraction()
        {
            if(collectButton != null)
                collectButton.interactable = true;

            if(optionalCollectButtons != null)
            {
                for(int i = 0; i < optionalCollectButtons.Length; i++)
                {
                    optionalCollectButtons[i].interactable = true;
                }
            }

        }

        /// <summary>
        /// Disables the collect buttons once the presentation ends, so a later click cannot fire
        /// the skip event again.
        /// </summary>
        private void ButtonDeactiveInteraction()
        {
            if(collectButton != null)
                collectButton.interactable = false;
            
            if(optionalCollectButtons != null)
            {
                for(int i = 0; i < optionalCollectButtons.Length; i++)
                {
                    optionalCollectButtons[i].interactable = false;
                }
            }
        }

        /// <summary>
        /// Scans from the highest tier down. With trigger ratios 10, 20 and 50 and a ratio of 25,
        /// index 2 fails and index 1 is chosen. A ratio below 10 returns false and leaves the index
        /// unchanged.
        /// </summary>
        private bool IdentifyBigWin(float ratio)
        {
            for(int i = bigWinPropertieses.Length - 1; i >= 0; i--)
            {
                if(ratio >= bigWinPropertieses[i].GetTriggerRatio())
                {
                    currentBigWinIndex = i;
                    return true;
                }
            }      
            return false;
        }

        /// <summary>
        /// Scales the current amount by the target ratio over the current ratio. For example, 1000
        /// at ratio 20 with a target of 50 gives 1000 / 20 * 50 = 2500, computed in float and
        /// truncated to long.
        /// </summary>
        private long CalculateTriggerAmount(float targetRatio, float currentWinRatio, long currentWinAmount)
        {
            return (long)(currentWinAmount / currentWinRatio * targetRatio);
        }
    }

    /// <summary>
    /// Inspector settings for one tier: its type, the win ratio that triggers it, how long its
    /// count-up lasts, and its audio settings.
    /// </summary>
    [System.Serializable]
    public class BigWinProperties
    {
        [SerializeField]
        private BigWinType bigWinType;
        [SerializeField]
        private float triggerRatio;
        [SerializeField]
        private float stayDuration;
        [SerializeField]
        BigWinConfigurationProperties configuration;

        public BigWinType GetBigWinType()
        {
            return bigWinType;
        }

        public float GetTriggerRatio()
        {
            return triggerRatio;
        }

        public float GetStayDuration()
        {
            return stayDuration;
        }

        public BigWinConfigurationProperties GetConfiguration()
        {
            return configuration;
        }
    }

    [System.Serializable]
    public class BigWinConfigurationProperties
    {
        public string audioKey;
        public string endedAudioKey;
        /// <summary>
        /// Fraction of the stay duration below which a skip stops the main sound and plays the
        /// ended sound.
        /// </summary>
        public float skipThresholdRatio;
        public float audioDelayDuration;
        public float endedAudioDelayDuration;
    }

    /// <summary>
    /// Inspector-bound hooks fired when a tier starts, on a skip, and at the end, both in general
    /// and per tier.
    /// </summary>
    [System.Serializable]
    public class TriggerEvent
    {
        public UnityEvent onBigWinFired;
        public UnityEvent onMegaWinFired;
        public UnityEvent onSuperWinFired;
        public UnityEvent onUltraWinFired;
        public UnityEvent onSkipButtonClicked;
        public UnityEvent onPresentEnded;
        public UnityEvent onPresentEnded_BigWin;
        public UnityEvent onPresentEnded_MegaWin;
        public UnityEvent onPresentEnded_SuperWin;
        public UnityEvent onPresentEnded_UltraWin;
    }

    [System.Serializable]
    public class SelectedBigWin
    {
        public BigWinProperties bigWinProperties;
        public int bigWinIndex;
        public long winAmount;

        public SelectedBigWin(BigWinProperties bigWin, int index, long winAmount)
        {
            bigWinProperties = bigWin;
            bigWinIndex = index;
            this.winAmount = winAmount;
        }
    }
}
