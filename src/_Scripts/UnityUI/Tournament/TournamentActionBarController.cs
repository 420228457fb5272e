/*
 * Queues tournament player actions and shows them one at a time as pooled UI items in a holder,
 * each removed again after a fixed lifetime. ApplyData reduces each entry's flag set to a single
 * action type, appends it to a pending list and starts one shared coroutine if none is running.
 * That coroutine takes entries in order, fills a node from the pool, and starts a separate timer
 * that hands the node back to the pool. Setup has to run before ApplyData, because it creates the
 * node pool that AcquireNode reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils.UI;
using BriveMex.Tournament;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
	public class TournamentActionBarController : MonoBehaviour
	{
		/// <summary>
		/// Nodes created up front by Setup; with a 0.7s interval and a 2.16s lifetime, at most four
		/// nodes are active at once.
		/// </summary>
		private int initialNodePoolCount = 10;
		private float presentInterval = 0.7f;
		private float singlePresentAliveTime = 2.16f;

		[SerializeField]
		private ContentSectionItem itemPrefab;
		[SerializeField]
		private RectTransform holder;
		[SerializeField]
		private RectTransform poolHolder;

		private List<ContentSectionItem> nodePool;
		[SerializeField]
		private ActionSpriteReference[] actionSpriteReferences;

		/// <summary>
		/// FIFO queue shared by ApplyData, which appends, and GeneralExecution, which reads and
		/// removes index 0.
		/// </summary>
		private List<ExecutionProperties> pendingExecutionProperties = new List<ExecutionProperties>();
		/// <summary>
		/// Non-null while the display loop runs; StartExecution checks it so that only one loop
		/// runs at a time.
		/// </summary>
		private Coroutine generalExecutionCoroutine;

		private float slotDistance = 100f;

		public void Setup()
		{
			SetupNodeHandling();
			SetupExecution();
		}

		public void ApplyData(RawData[] rawDatas)
		{
			for (int i = 0; i < rawDatas.Length; i++)
			{
				var targetRawData = rawDatas[i];
				// Entries whose flags match none of the checks below stay NoChanged and are
				// skipped.
				TournamentPlayerActionType actionType = TournamentPlayerActionType.NoChanged;
				// The order of the checks sets priority: if BigWin and FreeSpin are both set, only
				// BigWin is shown.
				if (HasFlag(targetRawData.actionType, TournamentPlayerActionType.BigWin))
					actionType = TournamentPlayerActionType.BigWin;
				else if (HasFlag(targetRawData.actionType, TournamentPlayerActionType.MegaWin))
					actionType = TournamentPlayerActionType.MegaWin;
				else if (HasFlag(targetRawData.actionType, TournamentPlayerActionType.SuperWin))
					actionType = TournamentPlayerActionType.SuperWin;
				else if (HasFlag(targetRawData.actionType, TournamentPlayerActionType.UltraWin))
					actionType = TournamentPlayerActionType.UltraWin;
				else if (HasFlag(targetRawData.actionType, TournamentPlayerActionType.Bonus))
					actionType = TournamentPlayerActionType.Bonus;
				else if (HasFlag(targetRawData.actionType, TournamentPlayerActionType.FreeSpin))
					actionType = TournamentPlayerActionType.FreeSpin;

				if (actionType != TournamentPlayerActionType.NoChanged)
					pendingExecutionProperties.Add(new ExecutionProperties(actionType, targetRawData));
			}
			StartExecution();
		}
		private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
		{
			// True only when every bit of the target is present in the player's action.
			return (_playerAction & _targetAction) == _targetAction;
		}
		private void SetupNodeHandling()
		{
			nodePool = new List<ContentSectionItem>();
			for (int i = 0; i < initialNodePoolCount; i++)
			{
				GenerateNode();
			}
		}
		private void GenerateNode()
		{
			var node = Instantiate(itemPrefab);
			node.transform.SetParent(poolHolder);
			node.transform.localScale = Vector3.one;
			node.transform.rotation = Quaternion.identity;
			node.gameObject.SetActive(false);
			nodePool.Add(node);
		}
		private ContentSectionItem AcquireNode()
		{
			// Reuses the first inactive node; a node counts as free only after DisposeNode
			// deactivates it.
			for (int i = 0; i < nodePool.Count; i++)
			{
				if (!nodePool[i].gameObject.activeSelf)
				{
					nodePool[i].gameObject.SetActive(true);
					nodePool[i].transform.SetParent(holder);
					return nodePool[i];
				}
			}
			// With every node in use, the pool grows by one and the new last node is handed out.
			GenerateNode();

			nodePool[nodePool.Count - 1].gameObject.SetActive(true);
			nodePool[nodePool.Count - 1].transform.SetParent(holder);
			// Only new nodes get their local position reset here.
			nodePool[nodePool.Count - 1].transform.localPosition = Vector3.zero;
			return nodePool[nodePool.Count - 1];
		}
		private void DisposeNode(ContentSectionItem targetNode)
		{
			targetNode.transform.SetParent(poolHolder);
			targetNode.gameObject.SetActive(false);
		}
		/// <summary>
		/// Replaces the queue, so any entries queued before this call are dropped.
		/// </summary>
		private void SetupExecution()
		{
			pendingExecutionProperties = new List<ExecutionProperties>();
		}

		private void StartExecution()
		{
			if (generalExecutionCoroutine != null)
				return;

			generalExecutionCoroutine = StartCoroutine(GeneralExecution());
		}
		private IEnumerator GeneralExecution()
		{
			// Entries appended during a wait are picked up by this same loop, because Count is
			// checked again on each pass.
			while (pendingExecutionProperties.Count != 0)
			{
				var executionProperties = pendingExecutionProperties[0];

				var node = AcquireNode();
				var targetPlayerName = executionProperties.data.playerName;
				// Names over 8 characters are cut to their first 8 plus "...", e.g. "abcdefghijk"
				// becomes "abcdefgh...".
				if (targetPlayerName.Length > 8)
					targetPlayerName = targetPlayerName.Substring(0, 8) + "...";
				node.SetProperties("PlayerName", targetPlayerName);
				node.SetProperties("ProfileImage", executionProperties.data.profileImage);
				node.SetProperties("ActionImage", GetCorrespondedActionImage(executionProperties.actionType));

				// Moves the newest node to the first position among the holder's children.
				node.gameObject.GetComponent<RectTransform>().SetSiblingIndex(0);
				// Runs on its own, so a node stays on screen for 2.16s while the next entry
				// appears after 0.7s.
				StartCoroutine(DisposeExecution(node));

				yield return new WaitForSeconds(presentInterval);
				// The entry is removed only after the wait, so during that time a new ApplyData
				// call sees a running loop and only appends.
				pendingExecutionProperties.RemoveAt(0);
			}
			generalExecutionCoroutine = null;
		}
		private IEnumerator DisposeExecution(ContentSectionItem targetNode)
		{
			yield return new WaitForSeconds(singlePresentAliveTime);
			DisposeNode(targetNode);
		}
		private Sprite GetCorrespondedActionImage(TournamentPlayerActionType targetAction)
		{
			// Returns the sprite of the first reference whose type matches; if none matches, it
			// logs an error and the node gets null.
			for (int i = 0; i < actionSpriteReferences.Length; i++)
			{
				if (actionSpriteReferences[i].actionType == targetAction)
					return actionSpriteReferences[i].targetSprite;
			}
			Debug.LogError("Missing action sprite!!");
			return null;
		}
		public class RawData
		{
			public string playerName;
			public TournamentPlayerActionType actionType;
			public Texture profileImage;
			public RawData(string playerName, TournamentPlayerActionType actionType, Texture profileImage)
			{
				this.playerName = playerName;
				this.actionType = actionType;
				this.profileImage = profileImage;
			}
		}
		[System.Serializable]
		public class ActionSpriteReference
		{
			public TournamentPlayerActionType actionType;
			public Sprite targetSprite;
		}
		public class ExecutionProperties
		{
			public TournamentPlayerActionType actionType;
			public RawData data;
			public ExecutionProperties(TournamentPlayerActionType actionType, RawData data)
			{
				this.actionType = actionType;
				this.data = data;
			}
		}
	}
}
