/*
 * Base component that finds the scene's SpinManager on Awake for subclasses to use.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.CustomBigWin
{
	public class BaseBigWin : MonoBehaviour
	{
        protected SpinManager spinManager;

        /// <summary>
        /// Overrides must call base.Awake(), or spinManager stays null.
        /// </summary>
        protected virtual void Awake()
        {
            spinManager = FindObjectOfType<SpinManager>();
        }
	}
}
