/*
 * Declares serializable reel tuning settings and an abstract MonoBehaviour base whose subclasses
 * must supply free-spins, bonus and jackpot reel animations.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using Spine.Unity;
using I2.Loc;
using System;
using UnityEngine.UI;
using ValbeTia.Utils;
using Spine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Marked serializable so Unity can store and edit these values when a component holds a
    /// ReelOptions field.
    /// </summary>
    [System.Serializable]
    public class ReelOptions
    {
        public bool isDebug = false;
        public float reelSpeed = 0.50f;
        public float overSpinDeltaY = 0.25f;
        public bool applyMotionBlur = false; 
        public LeanTweenType overSpinEase;
    }

    public abstract class BaseReelManager :MonoBehaviour
    {
        public abstract void StartFreeSpinsReelAnimation();
        public abstract void StartBonusReelAnimation();
        public abstract void StartJackpotReelAnimation();
    }
}
