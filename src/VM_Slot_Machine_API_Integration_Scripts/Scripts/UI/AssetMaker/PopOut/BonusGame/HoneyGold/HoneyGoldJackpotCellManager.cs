/*
 * A singleton that runs the honey gold jackpot pick game. Cells register with it, and their click
 * callback is pointed here; SetDisplayTargets must supply the ordered winning types before any
 * click. Each accepted click reveals the next target on the clicked cell, raises OnPresenting with
 * that type, and blocks further clicks for PresentingDuration seconds through a coroutine. Once
 * every target has been shown, FinishJackpotGame fires after that wait. ResetManager resets the
 * cells, the index and the state, then raises OnResetManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
	public class HoneyGoldJackpotCellManager : MonoBehaviour
	{
		#region SINGLETON
		public static HoneyGoldJackpotCellManager Instance { get; private set; }

		#endregion
		#region PROPERTY

		public float PresentingDuration = 1.5f;
		[SerializeField]
		private ECellManagerState m_CurrentState;
		private int[] m_DisplayTargets;
		public ECellManagerState CurrentState { get { return m_CurrentState; } private set { m_CurrentState = value; } }

		/// <summary>
		/// Position of the next target in m_DisplayTargets; it is static, so every instance shares
		/// it, and only ResetManager sets it back to 0.
		/// </summary>
		private static int s_CurrentIndex;

		private HashSet<HoneyGoldJackpotGameCell> RegisteredCells = new HashSet<HoneyGoldJackpotGameCell>();

		#endregion

		#region EVENTS
		public CellManagerEvents Events;

		#endregion

		#region CONTROL

		private void Awake()
		{
			// A newly awoken manager destroys the existing instance's GameObject and takes its
			// place.
			if (Instance != null)
			{
				Destroy(Instance.gameObject);
			}
		
			Instance = this;
		}

		public void ResetManager()
		{
			if(RegisteredCells != null)
			{
				foreach (HoneyGoldJackpotGameCell Cell in RegisteredCells)
				{
					Cell.ResetCell();
				}
			}

			s_CurrentIndex = 0;
			m_CurrentState = ECellManagerState.CMS_Idle;
			if (Events.OnResetManager != null)
				Events.OnResetManager.Invoke();
		}

		public void RegisterCells(HoneyGoldJackpotGameCell CellToRegister)
		{
			if (RegisteredCells.Contains(CellToRegister))
			{
				Debug.LogWarning("Registering Objects that is already Existing : " + CellToRegister);
				return;
			}

			RegisteredCells.Add(CellToRegister);
			// This is an assignment, not +=, so this manager becomes the cell's only click
			// handler.
			CellToRegister.OnClickedButtonEvent = this.OnClickedEvent;
		}

		public void SetDisplayTargets(int[] DisplayTargets)
		{
			m_DisplayTargets = DisplayTargets;
		}

		public void OnClickedEvent(HoneyGoldJackpotGameCell Cell)
		{
			// Ignores clicks once all targets are used, or while a reveal is still presenting;
			// with targets {2,0,2}, the fourth click returns here.
			if (s_CurrentIndex >= m_DisplayTargets.Length) return;
			if (m_CurrentState != ECellManagerState.CMS_Idle) return;
			m_CurrentState = ECellManagerState.CMS_Presenting;

			int WinningType = m_DisplayTargets[s_CurrentIndex];
			Cell.Present(WinningType);
			if (Events.OnPresenting != null) 
				Events.OnPresenting.Invoke(WinningType);
			s_CurrentIndex++;

			StartCoroutine(OnFinishPresent(Cell));
		}

		public IEnumerator OnFinishPresent(HoneyGoldJackpotGameCell Cell)
		{
			// The state stays Presenting through this wait, which is what blocks clicks between
			// reveals.
			yield return new WaitForSeconds(PresentingDuration);
			m_CurrentState = ECellManagerState.CMS_Idle;
			if (s_CurrentIndex >= m_DisplayTargets.Length)
				if (Events.FinishJackpotGame != null)
					Events.FinishJackpotGame.Invoke();
		}




		#endregion
	}
	
	[System.Serializable]
	public class CellManagerEvents
	{
		[Serializable]
		public class IntUnityEvent : UnityEvent<int> { }
		
		public IntUnityEvent OnPresenting;
		public IntUnityEvent OnFinishPresenting;
		public UnityEvent OnResetManager;
		public UnityEvent FinishJackpotGame;
	}
}
