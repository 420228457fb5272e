/*
 * Runs a tiered big-win pop-out. Before it shows, it takes the win ratio and amount, picks each
 * configured tier whose ratio the win reaches, orders them by ratio and builds one timed stage per
 * tier. StartBigWin fires the first stage, and a name-based Invoke of CheckNextBigWin steps
 * through the rest, each stage raising its tier event and audio. When the stages run out,
 * EndPresentation raises an end event chosen by the stage count and the index reached. The collect
 * buttons cut the sequence short through SkipButtonClicked, which also swaps in skip audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
	public class BigWinPopOutPanelV2 : PopOutPanel
	{
		#region Inner Class

		/// <summary>
		/// One tier of the sequence. The array needs at least one entry, because entry 0 is the
		/// fallback when no ratio matches.
		/// </summary>
		[System.Serializable]
		public class BinWinProperties
		{
			public BigWinType bigWinType;
			public float ratio; // A big win triggering ratio was set
			public float duration; // After a period of time it will be forced to end
		}

		/// <summary>
		/// Only BigWin and MegaWin have fired events here; stages of other tier types raise no
		/// fired event.
		/// </summary>
		[System.Serializable]
		public class TriggerEvent
		{
			public UnityEvent onBigWinFired;
			public UnityEvent onMegaWinFired;
			public UnityEvent onSkipButtonClicked;
			public UnityEvent onPresentEnded_BigWin;
			public UnityEvent onPresentEnded_MegaWin;
			public UnityEvent onPresentEnded_SkipToMegaWin;
		}

		[System.Serializable]
		public class Configuration
		{
			[System.Serializable]
			public class WinTypeProperties
			{
				public BigWinType winType;
				public string audioKey;
				public string skipAudioKey;
				public float skipThresholdRatio; // Only when the watched ratio is below this, skip audio will be played
				public float audioDelay;
				public float skipAudioDelay;
			}

			public WinTypeProperties[] winTypePropertieses;
			public string bigWinMegaWinSkipAudioKey;
			public float bigWinMegaWinSkipAudioDelay;

			/// <summary>
			/// Returns the first entry for the tier, or null when none is configured; on null,
			/// PlayBigWinAudio and SkipAudioChecking play nothing.
			/// </summary>
			public WinTypeProperties GetTypeProperties(BigWinType targetWinType)
			{
				for (int i = 0; i < winTypePropertieses.Length; i++)
					if (winTypePropertieses[i].winType == targetWinType)
						return winTypePropertieses[i];

				return null;
			}
		}

		/// <summary>
		/// One stage of the built sequence. triggerAmount is the part of the total win at which
		/// this tier's ratio is reached, and duration is how long the stage lasts before the next
		/// check.
		/// </summary>
		public class ProgressProperties
		{
			public BigWinType bigWinType;
			public long triggerAmount;
			public float duration;

			public ProgressProperties(BigWinType bigWinType, long triggerAmount, float duration)
			{
				this.bigWinType = bigWinType;
				this.triggerAmount = triggerAmount;
				this.duration = duration;
			}
		}

		#endregion

		[SerializeField] BinWinProperties[] bigWinPropertieses;
		[SerializeField] Configuration configuration;
		[SerializeField] public TriggerEvent triggerEvent;
		[SerializeField] UITextNumberSlider winAmountSlider;
		[SerializeField] Button collectButton;
		[SerializeField] Button[] optionalCollectButtons;
		[SerializeField] SlotMachineAudioController audioController;

		float winRatio;
		long winAmount;
		BigWinType currentBigWinType;

		/// <summary>
		/// Stages in ascending ratio order. progressIndex points at the stage being shown and only
		/// moves forward during a showing.
		/// </summary>
		ProgressProperties[] progressPropertieses;
		int progressIndex;

		/// <summary>
		/// Sum of all stage durations, so the number slider spans the whole sequence. Example:
		/// stages of 3 s and 4 s make the number slide over 7 s.
		/// </summary>
		float totalSlideDuration;
		bool presentationEnded;
		Coroutine delayAudioCoroutine;
		/// <summary>
		/// Time.time when the current stage fired; SkipAudioChecking measures the watched fraction
		/// from it.
		/// </summary>
		float propertiesExecuteStartTime;

		public void StartBigWin()
		{
			StartPresentation();
		}

		/// <summary>
		/// Uses the sum computed in ExecutePreActiveSetup, so it must be called after that setup.
		/// </summary>
		public void StartSlideNumber()
		{
			winAmountSlider.SlideDuration = totalSlideDuration;
			winAmountSlider.SlideNumber(winAmount, null);
		}

		public void NotifyPresentationCompleted()
		{
			Hide();
		}

		#region override

		protected override void ExecutePreActiveSetup(object[] parameters)
		{
			base.ExecutePreActiveSetup(parameters);

			// parameters[0] must be a boxed float ratio and parameters[1] a boxed long amount,
			// because unboxing casts throw for any other boxed type.
			winRatio = (float)parameters[0];
			currentBigWinType = IdentifyBigWin(winRatio);
			winAmount = (long)parameters[1];

			List<BinWinProperties> mathcedProperties = new List<BinWinProperties>();

			// Identify matched propertieses
			for (int i = 0; i < bigWinPropertieses.Length; i++)
				if (bigWinPropertieses[i].ratio <= winRatio)
					mathcedProperties.Add(bigWinPropertieses[i]);

			// Sorting in ascending order makes the stages play from the lowest tier reached up to
			// the highest.
			mathcedProperties = SortBigWinProperties(mathcedProperties);

			if (mathcedProperties.Count == 0)
			{
				Debug.LogError("Dint aquired matched big win properties, attempt to use default");

				// The most base case
				mathcedProperties.Add(bigWinPropertieses[0]);
			}

			totalSlideDuration = 0;

			progressPropertieses = new ProgressProperties[mathcedProperties.Count];
			for (int i = 0; i < mathcedProperties.Count; i++)
			{
				progressPropertieses[i] = new ProgressProperties(mathcedProperties[i].bigWinType, CalculateTriggerAmount(mathcedProperties[i].ratio, winRatio, winAmount), mathcedProperties[i].duration);

				totalSlideDuration += mathcedProperties[i].duration;
			}

			// Resetting to 0 makes each showing start from the lowest tier reached.
			progressIndex = 0;

			// Init value
			winAmountSlider.SetTextComponentValue("0");
		}

		protected override void ExecuteActive()
		{
			base.ExecuteActive();

			// Cleared on every activation so that EndPresentation can run once per showing.
			presentationEnded = false;
		}

		#endregion

		void Awake()
		{
			if (collectButton != null)
				collectButton.onClick.AddListener(SkipButtonClicked);

			if (optionalCollectButtons != null)
				for (int i = 0; i < optionalCollectButtons.Length; i++)
					optionalCollectButtons[i].onClick.AddListener(SkipButtonClicked);
		}

		/// <summary>
		/// Picks the tier with the largest ratio not above the win ratio; the &gt;= lets a later
		/// entry win a tie, and when no tier is reachable it falls back to entry 0. Example: ratios
		/// 10, 20 and 40 with a win ratio of 25 pick the 20 tier.
		/// </summary>
		BigWinType IdentifyBigWin(float ratio)
		{
			float largestRatio = 0;
			int targetRatioIndex = 0;

			for (int i = 0; i < bigWinPropertieses.Length; i++)
				if ((ratio >= bigWinPropertieses[i].ratio) && bigWinPropertieses[i].ratio >= largestRatio)
				{
					largestRatio = bigWinPropertieses[i].ratio;
					targetRatioIndex = i;
				}

			return bigWinPropertieses[targetRatioIndex].bigWinType;
		}

		/// <summary>
		/// Selection sort by ascending ratio that empties the list it is given. The strict &lt;
		/// keeps the earlier entry first among equal ratios.
		/// </summary>
		List<BinWinProperties> SortBigWinProperties(List<BinWinProperties> propertieses)
		{
			List<BinWinProperties> sortedList = new List<BinWinProperties>();

			while (propertieses.Count != 0)
			{
				int targetIndex = 0;
				float currentSmallestRatio = propertieses[0].ratio;

				for (int i = 0; i < propertieses.Count; i++)
					if (propertieses[i].ratio < currentSmallestRatio)
					{
						targetIndex = i;
						currentSmallestRatio = propertieses[i].ratio;
					}

				sortedList.Add(propertieses[targetIndex]);
				propertieses.RemoveAt(targetIndex);
			}

			return sortedList;
		}

		BinWinProperties GetBigWinProperties(BigWinType targeType)
		{
			for (int i = 0; i < bigWinPropertieses.Length; i++)
				if (bigWinPropertieses[i].bigWinType == targeType)
					return bigWinPropertieses[i];

			return null;
		}

		/// <summary>
		/// Needs ExecutePreActiveSetup to have built the stages. The CancelInvoke keeps a repeated
		/// start from scheduling two checks.
		/// </summary>
		void StartPresentation()
		{
			FireActiveBigWinType(progressPropertieses[progressIndex].bigWinType);

			CancelInvoke("CheckNextBigWin");
			Invoke("CheckNextBigWin", progressPropertieses[progressIndex].duration);
		}

		/// <summary>
		/// Invoked by name when a stage's duration runs out. It advances one stage and reschedules
		/// itself, or ends the presentation after the last stage.
		/// </summary>
		void CheckNextBigWin()
		{
			// Check if more big win exist in the progresses
			if (progressIndex < progressPropertieses.Length - 1)
			{
				progressIndex++;
				FireActiveBigWinType(progressPropertieses[progressIndex].bigWinType);

				CancelInvoke("CheckNextBigWin");
				Invoke("CheckNextBigWin", progressPropertieses[progressIndex].duration);
			}
			else // All presentations ended
			{
				EndPresentation();
			}
		}

		/// <summary>
		/// Every type still plays its audio and restarts the stage clock used by the skip check.
		/// </summary>
		void FireActiveBigWinType(BigWinType targetBigWinType)
		{
			if (targetBigWinType == BigWinType.BigWin)
				triggerEvent.onBigWinFired.Invoke();
			else if (targetBigWinType == BigWinType.MegaWin)
				triggerEvent.onMegaWinFired.Invoke();

			PlayBigWinAudio(targetBigWinType);

			propertiesExecuteStartTime = Time.time;
		}

		/// <summary>
		/// Cancels any delayed audio from the previous stage first, so it cannot play after the
		/// switch. Tiers with no configuration stay silent.
		/// </summary>
		void PlayBigWinAudio(BigWinType targetBigWinType)
		{
			if (delayAudioCoroutine != null)
				StopCoroutine(delayAudioCoroutine);

			Configuration.WinTypeProperties targetTypeProperties = configuration.GetTypeProperties(targetBigWinType);

			if (targetTypeProperties == null)
				return;

			if (targetTypeProperties.audioDelay != 0)
				delayAudioCoroutine = StartCoroutine(DelayAudio(targetTypeProperties.audioKey, targetTypeProperties.audioDelay));
			else
				PlayAudio(targetTypeProperties.audioKey);
		}

		IEnumerator DelayAudio(string key, float duration, string keyToStop = "")
		{
			yield return new WaitForSeconds(duration);

			PlayAudio(key, keyToStop);
		}

		/// <summary>
		/// The new key starts before the old one stops, so in the tier-skip case the skip sound
		/// takes over from the stage audio.
		/// </summary>
		void PlayAudio(string key, string keyToStop = "")
		{
			audioController.PlayAudio(key);

			if (keyToStop != "")
				audioController.StopAudio(keyToStop);
		}

		/// <summary>
		/// Scales the win amount back to a tier's ratio. Example: winAmount 5000 at winRatio 50
		/// with a tier ratio of 20 gives 5000 / 50 * 20 = 2000.
		/// </summary>
		long CalculateTriggerAmount(float targetRatio, float currentWinRatio, long currentWinAmount)
		{
			return (long)(currentWinAmount / currentWinRatio * targetRatio);
		}

		/// <summary>
		/// Both the stage timer and the skip path reach this, so the flag limits it to one run per
		/// showing. It finishes the number slider through SkipSlide and locks the collect buttons.
		/// </summary>
		void EndPresentation()
		{
			if (presentationEnded)
				return;

			winAmountSlider.SkipSlide();

			presentationEnded = true;

			if (collectButton != null)
				collectButton.interactable = false;

			if (optionalCollectButtons != null)
				for (int i = 0; i < optionalCollectButtons.Length; i++)
					optionalCollectButtons[i].interactable = false;

			// One stage gives the big-win end; two stages ended on the first give the skip-to-mega
			// end; two stages ended on the second give the mega end. Three or more stages raise
			// none of these.
			if (progressPropertieses.Length == 1)
				triggerEvent.onPresentEnded_BigWin.Invoke();
			else if (progressPropertieses.Length == 2 && progressIndex == 0)
				triggerEvent.onPresentEnded_SkipToMegaWin.Invoke();
			else if (progressPropertieses.Length == 2 && progressIndex > 0)
				triggerEvent.onPresentEnded_MegaWin.Invoke();
		}

		/// <summary>
		/// Cancelling the pending check first stops the timer from advancing the stage after the
		/// skip.
		/// </summary>
		void SkipButtonClicked()
		{
			CancelInvoke("CheckNextBigWin");

			SkipAudioChecking();
			EndPresentation();
			triggerEvent.onSkipButtonClicked.Invoke();
		}

		void SkipAudioChecking()
		{
			Configuration.WinTypeProperties winTypeProperties = configuration.GetTypeProperties(progressPropertieses[progressIndex].bigWinType);

			if (delayAudioCoroutine != null)
				StopCoroutine(delayAudioCoroutine);

			if (winTypeProperties == null)
				return;

			// On the last stage, skip audio plays only when the viewer skipped early. On an
			// earlier stage, the big-to-mega skip sound plays and, after its delay, stops the
			// current stage's audio.
			if (progressPropertieses.Length - 1 == progressIndex)
			{
				float duration = progressPropertieses[progressIndex].duration;

				// Calculation user watch ratio of total presentation
				// If below the threshold ratio, skip audio will be played
				if ((Time.time - (propertiesExecuteStartTime + winTypeProperties.audioDelay)) / duration < winTypeProperties.skipThresholdRatio)
				{
					audioController.StopAudio(winTypeProperties.audioKey);
					StartCoroutine(DelayAudio(winTypeProperties.skipAudioKey, winTypeProperties.skipAudioDelay));
				}
			}
			else
			{
				StartCoroutine(DelayAudio(configuration.bigWinMegaWinSkipAudioKey, configuration.bigWinMegaWinSkipAudioDelay, winTypeProperties.audioKey));
			}
		}

		/// <summary>
		/// Stops the audio of the stage the sequence stopped on when the panel hides.
		/// </summary>
		protected override void DoHide()
		{
			base.DoHide();

			if (progressIndex != -1 && progressIndex < progressPropertieses.Length)
				audioController.StopAudio(configuration.GetTypeProperties(progressPropertieses[progressIndex].bigWinType).audioKey);
		}
	}
}
