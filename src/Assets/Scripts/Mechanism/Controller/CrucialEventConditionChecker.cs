/*
 * Decides which configured events have all of their conditions met. Setup gives each authored
 * checker entity its identifier and builds a progress table with one flag per event and condition.
 * Each UpdateChecker call pushes one value into every matching entity and then re-evaluates every
 * condition into that table. PeekTriggeredEvent and RetreiveTriggeredEvent read the table through
 * GetTriggeredEvent, which drops temporarily disabled events, can keep one event per priority
 * identifier, and sorts the result by descending priority. Setup must run before any other call,
 * since the table and the disabled list are created only there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class CrucialEventConditionChecker : MonoBehaviour
	{
		public enum CrucialEventType
		{
			None,

			PreFreespin,
			FreeSpin,
			FreeSpinFinish,
			Jackpot,
			FiveOfAKind,
			BigWin,

			FreeSpinRetrigger,
			ReSpin,
			BonusGame,
		}

		/// <summary>
		/// Keys that name a value source; an update reaches an entity only when both its key and
		/// its identifier match, and Undefined entities are left untouched by
		/// ApplyCheckerProperties.
		/// </summary>
		public enum ConditionChecker
		{
			Undefined,

			WinAmountRatio,
			FreeSpinType,
			FreeSpinMode,
			JackpotType,
			NetworkRequestType,

			CurrentFreeSpinCount,
			TotalFreeSpinCount,

			HighestWinSymbolCount,

			PostCrucialEvent,

			JackpotWinAmount,

			AddFreeSpinCount,

			NextRespin,

			BonusWinAmount,
		}

		/// <summary>
		/// Always read as left compared with right, so MoreThan holds when leftChecker.value &gt;
		/// rightChecker.value.
		/// </summary>
		public enum ConditionType
		{
			MoreThan,
			Equals,
			LessThan,
			NotEquals,
			MoreThanOrEquals,
			LessThanOrEquals,
		}

		/// <summary>
		/// Result record built by RetreiveTriggeredEvent, copying the event and modifier of a
		/// triggered entry.
		/// </summary>
		public class EventTriggerProperties
		{
			public CrucialEventType crucialEvent;
			public int eventModifier;

			public EventTriggerProperties(CrucialEventType crucialEvent, int eventModifier)
			{
				this.crucialEvent = crucialEvent;
				this.eventModifier = eventModifier;
			}
		}

		[System.Serializable]
		public class CrucialEventProperties
		{
			[System.Serializable]
			public class ConditionProperties
			{
				public CheckerEntity leftChecker;
				public ConditionType comparer;
				public CheckerEntity rightChecker;

				/// <summary>
				/// Values are floats compared exactly, so Equals needs bit-equal values; for
				/// example, left 3 and right 3 pass MoreThanOrEquals but fail MoreThan.
				/// </summary>
				public bool ConditionFufiled()
				{
					if (comparer == ConditionType.Equals && leftChecker.value == rightChecker.value)
						return true;

					if (comparer == ConditionType.MoreThan && leftChecker.value > rightChecker.value)
						return true;

					if (comparer == ConditionType.LessThan && leftChecker.value < rightChecker.value)
						return true;

					if (comparer == ConditionType.NotEquals && leftChecker.value != rightChecker.value)
						return true;

					if (comparer == ConditionType.MoreThanOrEquals && leftChecker.value >= rightChecker.value)
						return true;

					if (comparer == ConditionType.LessThanOrEquals && leftChecker.value <= rightChecker.value)
						return true;

					return false;
				}

				/// <summary>
				/// Both sides are tested separately, so if both entities share the key and
				/// identifier they both take the new value.
				/// </summary>
				public void UpdateValue(CheckerEntity entity)
				{
					if (leftChecker.identifier == entity.identifier && leftChecker.key == entity.key)
						leftChecker.value = entity.value;

					if (rightChecker.identifier == entity.identifier && rightChecker.key == entity.key)
						rightChecker.value = entity.value;
				}
			}

			public CrucialEventType crucialEvent;
			public int eventModifier;

			/// <summary>
			/// Used twice: when usesPriority is set, entries with equal values exclude each other,
			/// and the result list is sorted by this value, highest first.
			/// </summary>
			public int priorityIdentifier;
			public bool skipPeek;
			/// <summary>
			/// With an empty array the event counts as fulfilled on every check, since its tracker
			/// row holds no false flag.
			/// </summary>
			public ConditionProperties[] conditions;
		}

		[System.Serializable]
		public class CheckerEntity
		{
			public ConditionChecker key;
			public float value;

			[HideInInspector]
			public int identifier = -1;

			public CheckerEntity(ConditionChecker key, float value, int identfier = -1)
			{
				this.key = key;
				this.value = value;
				this.identifier = identfier;
			}
		}

		[System.Serializable]
		public class ConditionCheckerProperties
		{
			public ConditionChecker key;
			public bool hasIdentifier;
		}

		[SerializeField]
		CrucialEventProperties[] crucialEventPropertieses;

		[SerializeField]
		ConditionCheckerProperties[] conditionCheckerPropertieses;

		[SerializeField]
		bool usesPriority;

		/// <summary>
		/// progressTracker[i][y] holds the last result of conditions[y] of
		/// crucialEventPropertieses[i].
		/// </summary>
		bool[][] progressTracker;

		/// <summary>
		/// Events listed here are still tracked but are left out of every result until removed.
		/// </summary>
		List<CrucialEventType> tempDisabledCrucialEvents;

		public void Setup()
		{
			tempDisabledCrucialEvents = new List<CrucialEventType>();

			ApplyCheckerProperties();

			progressTracker = new bool[crucialEventPropertieses.Length][];
			for (int i = 0; i < crucialEventPropertieses.Length; i++)
			{
				progressTracker[i] = new bool[crucialEventPropertieses[i].conditions.Length];
			}
		}

		public void UpdateChecker(ConditionChecker checker, float value, int identifier = -1)
		{
			AttempUpdateAllCheckers(checker, value, identifier);
		}

		void AttempUpdateAllCheckers(ConditionChecker checker, float value, int identifier = -1)
		{
			for (int i = 0; i < crucialEventPropertieses.Length; i++)
			{
				for (int y = 0; y < crucialEventPropertieses[i].conditions.Length; y++)
				{
					crucialEventPropertieses[i].conditions[y].UpdateValue(new CheckerEntity(checker, value, identifier));
					// Every condition is re-evaluated, not only those just changed; a flag stays
					// true only while the current values still satisfy it.
					progressTracker[i][y] = crucialEventPropertieses[i].conditions[y].ConditionFufiled();
				}
			}
		}

		/// <summary>
		/// Resolves the triggered event. For resolving for the final event use "RetreiveTriggeredEvent"
		/// </summary>
		/// <returns> List of actual trigger event</returns>
		public List<CrucialEventType> PeekTriggeredEvent()
		{
			List<CrucialEventType> triggeredEvents = new List<CrucialEventType>();

			List<CrucialEventProperties> resolvedList = GetTriggeredEvent(false);

			// Walks backwards so RemoveAt does not shift entries that have not been checked yet.
			for (int i = resolvedList.Count - 1; i >= 0; i--)
			{
				if (resolvedList[i].skipPeek)
					resolvedList.RemoveAt(i);
			}

			for (int i = 0; i < resolvedList.Count; i++)
			{
				triggeredEvents.Add(resolvedList[i].crucialEvent);
			}

			return triggeredEvents;
		}

		/// <summary>
		/// Resolves the triggered event. For resolving for the peeking event use "PeekTriggeredEvent"
		/// </summary>
		/// <returns> List of actual trigger event</returns>
		public List<EventTriggerProperties> RetreiveTriggeredEvent()
		{
			List<EventTriggerProperties> triggeredEvents = new List<EventTriggerProperties>();

			// Passes false, so the progress flags are left as they are.
			List<CrucialEventProperties> resolvedList = GetTriggeredEvent(false);

			for (int i = 0; i < resolvedList.Count; i++)
			{
				var properties = resolvedList[i];
				triggeredEvents.Add(new EventTriggerProperties(properties.crucialEvent, properties.eventModifier));
			}

			return triggeredEvents;
		}

		public void AddTempDisableCrucialEvent(CrucialEventType[] crucialEvents)
		{
			for (int i = 0; i < crucialEvents.Length; i++)
			{
				// Contains keeps each event at most once, so one Remove call is enough to
				// re-enable it.
				if (!tempDisabledCrucialEvents.Contains(crucialEvents[i]))
					tempDisabledCrucialEvents.Add(crucialEvents[i]);
			}
		}

		public void RemoveTempDisableCrucialEvent(CrucialEventType[] crucialEvents)
		{
			for (int i = 0; i < crucialEvents.Length; i++)
			{
				if (tempDisabledCrucialEvents.Contains(crucialEvents[i]))
					tempDisabledCrucialEvents.Remove(crucialEvents[i]);
			}
		}

		/// <summary>
		/// Entries are tested in array order, so when priorities collide the earlier fulfilled
		/// entry wins. With reset true, each accepted entry's flags are cleared.
		/// </summary>
		private List<CrucialEventProperties> GetTriggeredEvent(bool reset)
		{
			List<int> triggeredIndex = new List<int>();

			for (int i = 0; i < crucialEventPropertieses.Length; i++)
			{
				bool fullFil = true;
				foreach (var subCondition in progressTracker[i])
				{
					if (!subCondition)
					{
						fullFil = false;
						break;
					}
				}

				// Only entries already accepted are compared, so a disabled or unfulfilled entry
				// does not block others with the same priority identifier.
				if (usesPriority)
				{
					for (int y = 0; y < triggeredIndex.Count; y++)
					{
						if (crucialEventPropertieses[i].priorityIdentifier == crucialEventPropertieses[triggeredIndex[y]].priorityIdentifier)
						{
							fullFil = false;
							break;
						}
					}
				}

				if (fullFil && !tempDisabledCrucialEvents.Contains(crucialEventPropertieses[i].crucialEvent))
				{
					triggeredIndex.Add(i);

					if (reset)
						ResetProgressTracker(i);
				}
			}

			List<CrucialEventProperties> proproties = new List<CrucialEventProperties>();
			for (int i = 0; i < triggeredIndex.Count; i++)
			{
				proproties.Add(crucialEventPropertieses[triggeredIndex[i]]);
			}

			return RearrangeEventTriggerList(proproties);
		}

		/// <summary>
		/// Returns the first entry for the event, or null if none is configured.
		/// </summary>
		private CrucialEventProperties GetEventProperties(CrucialEventType eventIdentifier)
		{
			for (int i = 0; i < crucialEventPropertieses.Length; i++)
			{
				if (crucialEventPropertieses[i].crucialEvent == eventIdentifier)
					return crucialEventPropertieses[i];
			}

			return null;
		}

		private void ResetProgressTracker(int index)
		{
			bool[] checkerProgress = progressTracker[index];
			for (int i = 0; i < checkerProgress.Length; i++)
			{
				checkerProgress[i] = false;
			}
		}

		private void ApplyCheckerProperties()
		{
			var allCheckers = GetAllCheckerEntity();
			for (int i = 0; i < allCheckers.Count; i++)
			{
				if (allCheckers[i].key == ConditionChecker.Undefined)
					continue;

				// Keys without a matching ConditionCheckerProperties entry are treated like
				// hasIdentifier false.
				if (GetCheckerProperties(allCheckers[i].key) != null && GetCheckerProperties(allCheckers[i].key).hasIdentifier)
				{
					// For example, an entity with value 3 gets identifier 3, so only
					// UpdateChecker(key, v, 3) changes it; after that its value is v, while its
					// identifier stays 3.
					allCheckers[i].identifier = (int)allCheckers[i].value;
				}
				else
				{
					allCheckers[i].identifier = -1;
				}
			}
		}

		private ConditionCheckerProperties GetCheckerProperties(ConditionChecker key)
		{
			for (int i = 0; i < conditionCheckerPropertieses.Length; i++)
			{
				if (conditionCheckerPropertieses[i].key == key)
					return conditionCheckerPropertieses[i];
			}

			return null;
		}

		private List<CheckerEntity> GetAllCheckerEntity()
		{
			List<CheckerEntity> checkers = new List<CheckerEntity>();

			for (int i = 0; i < crucialEventPropertieses.Length; i++)
			{
				for (int y = 0; y < crucialEventPropertieses[i].conditions.Length; y++)
				{
					checkers.Add(crucialEventPropertieses[i].conditions[y].leftChecker);
					checkers.Add(crucialEventPropertieses[i].conditions[y].rightChecker);
				}
			}

			return checkers;
		}

		/// <summary>
		/// Repeated selection of the highest priority; a strict &gt; keeps the earlier entry on
		/// ties. For example, priorities [2, 5, 2] come out as 5, the first 2, then the second 2.
		/// </summary>
		private List<CrucialEventProperties> RearrangeEventTriggerList(List<CrucialEventProperties> triggerList)
		{
			List<CrucialEventProperties> rearrangedList = new List<CrucialEventProperties>();

			while (triggerList.Count != 0)
			{
				// Starting at -1 means that when every remaining priority is negative, index 0 is
				// taken, so negative priorities keep their input order after all non-negative
				// ones.
				int maxPriorityIdentifier = -1;
				int maxPriorityIndex = 0;
				for (int i = 0; i < triggerList.Count; i++)
				{
					var priorityIdentifier = triggerList[i].priorityIdentifier;
					if (priorityIdentifier > maxPriorityIdentifier)
					{
						maxPriorityIdentifier = priorityIdentifier;
						maxPriorityIndex = i;
					}
				}

				rearrangedList.Add(triggerList[maxPriorityIndex]);
				triggerList.RemoveAt(maxPriorityIndex);
			}

			return rearrangedList;
		}
	}
}
