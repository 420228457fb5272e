/*
 * Shows this overlay object whenever MovingStickyWildPresenter raises its static spinning event.
 * It ignores the symbol, reel and position the event passes. The subscription lasts from Awake to
 * OnDestroy.
 */
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class VileVixenWildBlackOverlay : MonoBehaviour
    {
        void Awake()
        {
            MovingStickyWildPresenter.s_SpinningEvent += OnReachedSignal;
        }

        void OnDestroy()
        {
            MovingStickyWildPresenter.s_SpinningEvent -= OnReachedSignal;
        }

        void OnReachedSignal(int SymbolID, int ReelNumber, int Position)
        {
            gameObject.SetActive(true);
        }
    }
}
