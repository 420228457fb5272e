/*
 * Drives a festive bonus sequence: a randomly chosen Santa animation, then a sleigh pass that
 * drops present boxes onto given world positions. One of the two Santa animator sets must be
 * selected before ShowSanta runs. A sleigh cycle requested while Santa is still playing is held in
 * a flag and started from SantaAnimationCompleted. When the sleigh timer ends, a coroutine spawns
 * one box per destination, highest first, then hides the sleigh and raises
 * onSleighAnimationCycleCompleted. Spawned boxes are kept until ClearAllWildObjects destroys them.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.ClassicDiamond
{
	public class ClassicDiamondXmasSantaController : MonoBehaviour 
	{
		[SerializeField]
		private float santaAnimationDuration, presentBoxDropInterval = 0.1f;
		[SerializeField]
		private Animator[] normalSantaComponents, freeSpinSantaComponents;
		[SerializeField]
		private UnityEvent onSantaAnimationCompleted;

		[SerializeField]
		private float sleighAnimationDuration;
		[SerializeField]
		private Animator sleighComponent;
		[SerializeField]
		private UnityEvent onSleighAnimationCycleCompleted;
		[SerializeField]
		private float sleighAdioPlayDelay;

		[SerializeField]
		private float singlePresentBoxPresentDuration;
		[SerializeField]
		private GameObject presentBoxPrefab;

		[SerializeField]
		private SlotMachineAudioController audioController;

		private List<Vector3> landingDestinations;

		private bool playingSantaAnimation, sleighAnimationPending;

		private List<GameObject> generatedObjects;
		/// <summary>
		/// Points at either normalSantaComponents or freeSpinSantaComponents; it is null until one
		/// of the Active methods runs.
		/// </summary>
		private Animator[] santaComponents;

		void Awake()
		{
			generatedObjects = new List<GameObject> ();
			sleighComponent.gameObject.SetActive (false);
			// The prefab is a scene template that only serves as a clone source, so it is hidden;
			// each clone is reactivated in GeneratePresentBox.
			presentBoxPrefab.SetActive (false);
		}

		public void ActiveNormalSantaComponents()
		{
			santaComponents = normalSantaComponents;
		}

		public void ActiveFreespinSantaComponents()
		{
			santaComponents = freeSpinSantaComponents;
		}

		public void ShowSanta()
		{
			playingSantaAnimation = true;
			audioController.PlayAudio(AudioEntity.MainEvent, "WinSFX_Santa");
			int index = Random.Range (0, santaComponents.Length);
			santaComponents [index].Play ("Play");
			// Cancelling first restarts the timer, so rapid repeated calls produce one completion,
			// timed from the last call.
			CancelInvoke ("SantaAnimationCompleted");
			Invoke ("SantaAnimationCompleted", santaAnimationDuration);
		}

		private void SantaAnimationCompleted()
		{
			playingSantaAnimation = false;
			onSantaAnimationCompleted.Invoke ();
			if (sleighAnimationPending)
			{
				sleighAnimationPending = false;
				ExecuteStartSleighAnimationCycle ();
			}
		}

		public void TriggerSledgeAnimationCycle(List<Vector3> landingDestinations)
		{
			this.landingDestinations = landingDestinations;
			// Sorting removes every entry from the caller's list and stores a new sorted list in
			// the field, so the caller's list ends up empty.
			SortLandingDestinations ();
			if (!playingSantaAnimation) 
			{
				ExecuteStartSleighAnimationCycle ();
			}
			else
			{
				// Deferred: SantaAnimationCompleted clears this flag and starts the cycle, so the
				// sleigh never overlaps Santa.
				sleighAnimationPending = true;
			}
		}

		public void ClearAllWildObjects()
		{
			for (int i = 0; i < generatedObjects.Count; i++) 
			{
				Destroy (generatedObjects [i]);
			}
			// A new list is created instead of Clear, so any other reference to the old list still
			// holds the destroyed objects.
			generatedObjects = new List<GameObject> ();
		}

		private void ExecuteStartSleighAnimationCycle()
		{
			StartCoroutine (ExecutePlaySleighAudio ());
			sleighComponent.gameObject.SetActive (true);
			sleighComponent.Play ("Play");
			CancelInvoke ("SleighAnimationCompleted");
			Invoke ("SleighAnimationCompleted", sleighAnimationDuration);
		}

		private IEnumerator ExecutePlaySleighAudio()
		{
			yield return new WaitForSeconds (sleighAdioPlayDelay);
			audioController.PlayAudio(AudioEntity.MainEvent, "Santa_Sleigh_Crossing");
		}

		private void SleighAnimationCompleted()
		{
			StartCoroutine (ExecuteGeneratePresentBoxes ());
		}

		private IEnumerator ExecuteGeneratePresentBoxes()
		{
			// Every box waits presentBoxDropInterval before it spawns. With three destinations, an
			// interval of 0.1 and a present duration of 1, boxes appear at 0.1, 0.2 and 0.3
			// seconds and the cycle ends at 1.3 seconds. An empty list only waits the present
			// duration.
			for(int i=0; i< landingDestinations.Count; i++)
			{
				yield return new WaitForSeconds (presentBoxDropInterval);
				GeneratePresentBox (CalculateRelativePos(landingDestinations [i]));
			}
			yield return new WaitForSeconds (singlePresentBoxPresentDuration);
			SleighAnimationCycleCompleted ();
		}

		private void SleighAnimationCycleCompleted()
		{
			sleighComponent.gameObject.SetActive (false);
			onSleighAnimationCycleCompleted.Invoke ();
		}

		private void GeneratePresentBox(Vector3 destination)
		{
			GameObject box = Instantiate (presentBoxPrefab);
			box.SetActive (true);
			box.transform.SetParent (this.transform);
			// SetParent keeps the world transform by default, so the scale is reset to one
			// relative to this parent.
			box.transform.localScale = Vector3.one;
			box.GetComponent<GenericUnityEventTriggerHandler> ().TriggerEvent ("Start");
			UITransitionHandler uiTransitionHandler = box.GetComponent<UITransitionHandler> ();
			// The box slides in from 500 units above its landing spot to the spot itself.
			uiTransitionHandler.transformMoveTransitionExecutor.startPos = destination + new Vector3(0, 500, 0);
			uiTransitionHandler.transformMoveTransitionExecutor.endPos = destination;
			uiTransitionHandler.Show ();
			generatedObjects.Add (box);
			audioController.PlayAudio(AudioEntity.MainEvent, "Santa_Box_Landing");
		}

		private Vector3 CalculateRelativePos(Vector3 worldPos)
		{
			// Converts a world position into an offset in this object's space, using only the x
			// scale and ignoring rotation. For example, world (110,0,0) with this transform at
			// (10,0,0) and lossy scale 2 gives (50,0,0).
			return (worldPos - transform.position) / transform.lossyScale.x;
		}

		private void SortLandingDestinations()
		{
			List<Vector3> sortedLanedingDestinations = new List<Vector3>();
			// Selection sort by descending y. Each pass moves the highest remaining point to the
			// result, and the strict comparison keeps the earlier entry on ties. For y values 1,
			// 3, 2 the order becomes 3, 2, 1.
			while (landingDestinations.Count != 0)
			{
				int index = 0;
				float max = float.MinValue;
				for (int i = 0; i < landingDestinations.Count; i++)
				{
					if (landingDestinations [i].y > max)
					{
						index = i;
						max = landingDestinations [i].y;
					}
				}
				sortedLanedingDestinations.Add (landingDestinations [index]);
				landingDestinations.RemoveAt (index);
			}
			landingDestinations = sortedLanedingDestinations;
		}
	}
}
