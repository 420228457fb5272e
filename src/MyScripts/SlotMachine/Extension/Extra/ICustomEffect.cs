using UnityEngine;

namespace ValbeTia.SlotMachine.Extra
{
    /// <summary>A room with its own reel climax frames and climax sounds.</summary>
    public interface ICustomEffect
    {
        GameObject[] customReelClimax { get; }

        void PlayCustomReelClimax(int reelIndex);

        void ResetCustomReelClimax();

        AudioClip GetClimaxSoundSet(int index = 0);
    }
}
